using UnityEngine;
using System.Collections;

/// <summary>
/// Callers should check IsAsync before choosing between Initialize and running InitializeAsync as a
/// coroutine.
/// </summary>
public interface IInitializable
{
	/// <summary>
	/// Synchronous initialization, object initialization happens immediately
	/// </summary>
	void Initialize();
	
	/// <summary>
	/// Asynchronous initialization, object initialization happens in background
	///  you need to check IsAsync() method of an objhect to determine whether it could be initialized in background.
	/// </summary>
	/// <returns>Routine for coroutine</returns>
	IEnumerator InitializeAsync();
	
	/// <summary>
	/// Determines whether this instance is asynchronous possible
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is async possible; otherwise, <c>false</c>.
	/// </returns>
	bool IsAsync();
}
