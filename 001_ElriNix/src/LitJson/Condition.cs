/*
 * Internal LitJson enum of five conditions, numbered 0 to 4.
 */
namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
