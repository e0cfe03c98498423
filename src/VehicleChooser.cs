using UnityEngine;

/// <summary>
/// Garage: browses the catalogue, buys with money, unlocks with coins or a share. Ownership is
/// kept in Level by catalogue index.
/// </summary>
public class VehicleChooser : MonoBehaviour
{
	[System.Serializable]
	public class VehicleInfo
	{
		public string name;
		public int prefab_id;
		public int category;
		public int money_price;
		public int coin_price;
		public bool share_to_unlock;
	}

	public MainMenu mainMenu;
	public VehicleInfo[] vehicles = {
		new VehicleInfo { name = "City Taxi", prefab_id = 0, category = 0 },
		new VehicleInfo { name = "Sedan Taxi", prefab_id = 1, category = 0, money_price = 15000, coin_price = 150, share_to_unlock = true },
		new VehicleInfo { name = "Minibus Taxi", prefab_id = 2, category = 1, money_price = 30000, coin_price = 300 }
	};

	public UILabel val_name;
	public UILabel val_price;
	public UILabel val_coins;
	public GameObject owned_mark;
	public GameObject btn_purchase;
	public GameObject btn_share_to_unlock;

	private int curr = 0;

	void Start ()
	{
		ShowSelected ();
	}

	// Shows the selected vehicle: at start, and after a saved game is loaded
	public void ShowSelected ()
	{
		for (int i = 0; i < vehicles.Length; i++) {
			if (vehicles [i].prefab_id == Level.GetVehicle ()) {
				curr = i;
			}
		}
		Refresh ();
	}

	void Refresh ()
	{
		VehicleInfo v = vehicles [curr];
		bool owned = Level.GetVehicleOwned (curr) == 1;
		val_name.text = v.name;
		val_price.text = v.money_price.ToString () + " $";
		val_coins.text = v.coin_price.ToString ();
		owned_mark.SetActive (owned);
		btn_purchase.SetActive (!owned);
		btn_share_to_unlock.SetActive (!owned && v.share_to_unlock);
	}

	public void ChangeVehicle (bool next)
	{
		curr = (curr + (next ? 1 : vehicles.Length - 1)) % vehicles.Length;
		Refresh ();
	}

	public void SelectVehicle ()
	{
		if (Level.GetVehicleOwned (curr) == 1) {
			Level.SetVehicle (vehicles [curr].prefab_id);
			Level.SetCategory (vehicles [curr].category);
		}
	}

	public void BuyWithMoney ()
	{
		Buy (Level.GetMoney (), vehicles [curr].money_price, Level.SetMoney);
	}

	public void UnlockWithCoins ()
	{
		Buy (Level.GetGold (), vehicles [curr].coin_price, Level.SetGold);
	}

	// Pays the price out of what the player has; short of it, says so and changes nothing
	void Buy (int have, int price, System.Action<int> set_left)
	{
		if (Level.GetVehicleOwned (curr) == 1) {
			return;
		}
		if (have >= price) {
			set_left (have - price);
			Own ();
		} else {
			mainMenu.container_notenough_coins.SetActive (true);
		}
	}

	public void FbSharedToUnlock ()
	{
		if (vehicles [curr].share_to_unlock) {
			Own ();
		}
	}

	void Own ()
	{
		Level.SetVehicleOwned (curr, 1);
		mainMenu.RefreshCoins ();
		Refresh ();
	}
}
