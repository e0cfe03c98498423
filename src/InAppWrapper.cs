using UnityEngine;
using Prime31;

/// <summary>
/// In-app purchases: coins_0..coins_4 add gold, removeads turns the ads off. Only a paid
/// purchase credits anything.
/// </summary>
public class InAppWrapper : MonoBehaviour
{
	public MainMenu mainMenu;
	public int[] coins_amounts = { 100, 300, 700, 1500, 4000 };

	void OnEnable ()
	{
		GoogleIAB.purchaseSucceededEvent += PurchaseSucceeded;
	}

	void OnDisable ()
	{
		GoogleIAB.purchaseSucceededEvent -= PurchaseSucceeded;
	}

	public void PurchaseProduct (string sku)
	{
		GoogleIAB.purchaseProduct (sku);
	}

	void PurchaseSucceeded (string sku)
	{
		if (sku == "removeads") {
			Level.SetRemoveAds (1);
		} else if (sku.StartsWith ("coins_")) {
			Level.SetGold (Level.GetGold () + coins_amounts [int.Parse (sku.Substring (6))]);
		}
		mainMenu.RefreshCoins ();
	}
}
