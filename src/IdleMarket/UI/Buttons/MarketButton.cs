/*
 * Button subclass that adds nothing, so only its type sets it apart.
 */
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI.Buttons
{
	public class MarketButton : Button
	{
	}
}
