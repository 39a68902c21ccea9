/*
 * Callback signature that receives a changed configuration key with its new value.
 */
namespace Grand
{
	public delegate void ConfigKeeperValueChange(string key, object value);
}
