// Stand-in for the SOOMLA store (namespace Soomla.Store): the catalog given at Initialize, the
// store's events, and the inventory. Balances are kept in the engine stand-in's saved values, so
// they last across launches. Billing is a plain stand-in that answers unpaid: a market purchase
// is cancelled and nothing is given, unless a test has called StoreBilling.PayNextPurchase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public static class StoreEvents
	{
		public static Action OnBillingNotSupported;
		public static Action OnBillingSupported;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static Action<EquippableVG> OnGoodEquipped;
		public static Action<EquippableVG> OnGoodUnEquipped;
		public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
		public static Action OnIabServiceStarted;
		public static Action OnIabServiceStopped;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static Action<PurchasableVirtualItem> OnMarketRefund;
		public static Action<bool> OnRestoreTransactionsFinished;
		public static Action OnRestoreTransactionsStarted;
		public static Action OnSoomlaStoreInitialized;
		public static Action<string> OnUnexpectedErrorInStore;
	}

	public static class SoomlaStore
	{
		public static bool Initialize( IStoreAssets _storeAssets )
		{
			StoreInfo.SetStoreAssets( _storeAssets );
			if( null != StoreEvents.OnSoomlaStoreInitialized ) StoreEvents.OnSoomlaStoreInitialized();
			return true;
		}

		public static void StartIabServiceInBg()
		{
			if( null != StoreEvents.OnIabServiceStarted ) StoreEvents.OnIabServiceStarted();
		}

		public static void StopIabServiceInBg()
		{
			if( null != StoreEvents.OnIabServiceStopped ) StoreEvents.OnIabServiceStopped();
		}
	}

	public static class StoreInfo
	{
		private static Dictionary<string, VirtualItem> items_;
		private static List<VirtualGood> goods_;

		public static List<VirtualGood> Goods { get { return null == goods_ ? new List<VirtualGood>() : goods_; } }

		internal static void SetStoreAssets( IStoreAssets _storeAssets )
		{
			items_ = new Dictionary<string, VirtualItem>();
			goods_ = new List<VirtualGood>( _storeAssets.GetGoods() );
			foreach( VirtualCurrency currency in _storeAssets.GetCurrencies() ) items_[ currency.ItemId ] = currency;
			foreach( VirtualGood good in goods_ ) items_[ good.ItemId ] = good;
			foreach( VirtualCurrencyPack pack in _storeAssets.GetCurrencyPacks() ) items_[ pack.ItemId ] = pack;
		}

		/// <summary>
		/// Throws for an id that is not in the catalog.
		/// </summary>
		public static VirtualItem GetItemByItemId( string _itemId )
		{
			VirtualItem item;
			if( null == items_ || null == _itemId || !items_.TryGetValue( _itemId, out item ) ) throw new VirtualItemNotFoundException( _itemId );
			return item;
		}
	}

	/// <summary>
	/// The billing stand-in. It answers unpaid; only a test may make the next purchase paid.
	/// </summary>
	public static class StoreBilling
	{
		private static bool paysNextPurchase_;

		public static void PayNextPurchase()
		{
			paysNextPurchase_ = true;
		}

		internal static bool Charge( PurchaseWithMarket _purchase )
		{
			Console.WriteLine( "[billing] " + _purchase.ProductId + " $" + _purchase.Price + ": " + ( paysNextPurchase_ ? "paid" : "not paid" ) );
			bool paid = paysNextPurchase_;
			paysNextPurchase_ = false;
			return paid;
		}
	}

	public static class StoreInventory
	{
		private static string Key_( string _itemId )
		{
			return "store.balance." + _itemId;
		}

		public static int GetItemBalance( string _itemId )
		{
			StoreInfo.GetItemByItemId( _itemId );
			return PlayerPrefs.GetInt( Key_( _itemId ) );
		}

		/// <summary>
		/// A market item can always be asked for; one paid in another item needs that much of it.
		/// </summary>
		public static bool CanAfford( string _itemId )
		{
			PurchasableVirtualItem item = StoreInfo.GetItemByItemId( _itemId ) as PurchasableVirtualItem;
			if( null == item ) return false;
			PurchaseWithVirtualItem price = item.PurchaseType as PurchaseWithVirtualItem;
			return null == price || GetItemBalance( price.TargetItemId ) >= price.Amount;
		}

		public static void BuyItem( string _itemId )
		{
			PurchasableVirtualItem item = StoreInfo.GetItemByItemId( _itemId ) as PurchasableVirtualItem;
			if( null == item ) throw new VirtualItemNotFoundException( _itemId );
			PurchaseWithMarket market = item.PurchaseType as PurchaseWithMarket;
			if( null != market )
			{
				// The whole market purchase, its events included, happens inside this call in this
				// stub, and OnMarketPurchase gets an empty payload and empty extra values; with
				// SOOMLA the market answers only after BuyItem has returned.
				if( null != StoreEvents.OnMarketPurchaseStarted ) StoreEvents.OnMarketPurchaseStarted( item );
				if( !StoreBilling.Charge( market ) )
				{
					if( null != StoreEvents.OnMarketPurchaseCancelled ) StoreEvents.OnMarketPurchaseCancelled( item );
					return;
				}
				GiveItem( _itemId, 1 );
				if( null != StoreEvents.OnMarketPurchase ) StoreEvents.OnMarketPurchase( item, string.Empty, new Dictionary<string, string>() );
				return;
			}
			PurchaseWithVirtualItem price = (PurchaseWithVirtualItem)item.PurchaseType;
			// Too little of the price item throws InvalidOperationException in this stub, before
			// any event is raised; SOOMLA throws its own InsufficientFundsException instead.
			if( GetItemBalance( price.TargetItemId ) < price.Amount ) throw new InvalidOperationException( "Insufficient funds for " + _itemId + "." );
			if( null != StoreEvents.OnItemPurchaseStarted ) StoreEvents.OnItemPurchaseStarted( item );
			TakeItem( price.TargetItemId, price.Amount );
			GiveItem( _itemId, 1 );
			if( null != StoreEvents.OnItemPurchased ) StoreEvents.OnItemPurchased( item, string.Empty );
		}

		public static void GiveItem( string _itemId, int _amount )
		{
			ChangeItem_( _itemId, _amount );
		}

		/// <summary>
		/// A balance does not go below 0.
		/// </summary>
		public static void TakeItem( string _itemId, int _amount )
		{
			ChangeItem_( _itemId, -_amount );
		}

		private static void ChangeItem_( string _itemId, int _amount )
		{
			VirtualItem item = StoreInfo.GetItemByItemId( _itemId );
			VirtualCurrencyPack pack = item as VirtualCurrencyPack;
			if( null != pack ) ChangeItem_( pack.CurrencyItemId, pack.CurrencyAmount * _amount );
			else ChangeBalance_( item, _amount );
		}

		private static void ChangeBalance_( VirtualItem _item, int _amount )
		{
			int before = PlayerPrefs.GetInt( Key_( _item.ItemId ) );
			int balance = Math.Max( 0, before + _amount );
			if( _item is LifetimeVG ) balance = Math.Min( 1, balance );
			PlayerPrefs.SetInt( Key_( _item.ItemId ), balance );
			VirtualCurrency currency = _item as VirtualCurrency;
			VirtualGood good = _item as VirtualGood;
			if( null != currency && null != StoreEvents.OnCurrencyBalanceChanged ) StoreEvents.OnCurrencyBalanceChanged( currency, balance, balance - before );
			if( null != good && null != StoreEvents.OnGoodBalanceChanged ) StoreEvents.OnGoodBalanceChanged( good, balance, balance - before );
		}
	}
}
