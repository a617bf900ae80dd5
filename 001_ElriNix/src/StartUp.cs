using UnityEngine;
using ElriNix.Android.SDK.Unity;

/// <summary>
/// Receives ElriNix SDK callbacks. Instance holds whichever object last ran Awake.
/// </summary>
public class startUp : MonoBehaviour
{
	public static startUp Instance;
	
	// set your token here
	private static string _applicationToken="YOUR_APPLICATION_TOKEN";

	// set your ecncryption key here
	private static string _encryptionKey = "YOUR_ENCRYPTION_KEY";
	
	bool inited = false;
	private bool isAuth = false;
	
	public void OnWakeUp(string input)
	{
		
	}
	public void initElriNix()
	{
	}
	
	private void Awake()
    {
        Instance = this;
    }
	
	private void OnApplicationQuit()
	{
	}
	
	
	/// <summary>
	/// An empty or null reply marks the user as not authenticated. Any other text counts as success
	/// without being parsed.
	/// </summary>
	public void EnsureUserReceiver(string userJson)
	{
		Debug.Log ("ELRINIX: EnsureUserReceiver() received: " + userJson);
		
		if (string.IsNullOrEmpty(userJson))
		{
			// Something went wrong...
			Debug.Log ("ELRINIX: EnsureUserReceiver() ensure user failed");
			
			isAuth = false;
		}
		else
		{
			// Ensure user has completed successfully, do additional SDK work.
			Debug.Log ("ELRINIX: EnsureUserReceiver() ensure user succeeded, starting additional SDK work...");
			
			isAuth = true;
			
		}
	}
	
	public void showElriNixPageWith_StarterKit()
	{
	}
	
	public void showElriNixPageWith_Money(int selGridInt, bool isGold, bool isTripleDiscount)
	{
	}
	
	
	public void ShowPageReceiver(string responseJson)
	{
	}
}
