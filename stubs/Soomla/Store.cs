// Stand-in for the Soomla billing plug-in (namespaces Soomla and Soomla.Example): no store is reached.
// It answers unpaid: BuyItem never raises ExampleLocalStoreInfo.CurrencyBalance; only a test's own
// call sets it.
using System.Collections.Generic;
using Soomla.Example;
using UnityEngine;

namespace Soomla {

	public class VirtualCurrencyPack {
		public string ItemId;
	}

	public static class StoreController {
		/// <summary>Takes the assets' currency pack into ExampleLocalStoreInfo.VirtualCurrencyPacks.</summary>
		public static void Initialize(MuffinRushAssets assets) {
			ExampleLocalStoreInfo.VirtualCurrencyPacks.Clear();
			ExampleLocalStoreInfo.VirtualCurrencyPacks.Add(assets.fullVersionPack_);
			Debug.Log("store: initialized with " + assets.fullVersionPack_.ItemId);
		}

		public static void StartIabServiceInBg() { Debug.Log("store: billing service started"); }
		public static void StopIabServiceInBg() { Debug.Log("store: billing service stopped"); }
	}

	public static class StoreInventory {
		public static void BuyItem(string itemId) {
			Debug.Log("store: the purchase of " + itemId + " did not go through (unpaid)");
		}
	}
}

namespace Soomla.Example {

	/// <summary>The store's assets: one currency pack, the full version.</summary>
	public class MuffinRushAssets {
		public readonly VirtualCurrencyPack fullVersionPack_ = new VirtualCurrencyPack { ItemId = "full_version" };
	}

	public static class ExampleLocalStoreInfo {
		public static int CurrencyBalance;
		public static readonly List<VirtualCurrencyPack> VirtualCurrencyPacks = new List<VirtualCurrencyPack>();
	}

	/// <summary>No store sends events here, so there is nothing to handle.</summary>
	public class ExampleEventHandler {}
}
