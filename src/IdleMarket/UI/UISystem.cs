/*
 * Empty class that the installer binds as a single instance.
 */
namespace Zaltanix.IdleMarket.UI
{
	public class UISystem
	{
	}
}
