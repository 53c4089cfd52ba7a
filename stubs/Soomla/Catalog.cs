// Stand-in for the SOOMLA store's catalog types (namespace Soomla.Store): currencies, goods,
// currency packs and how each is paid for. Only what the game's catalog and code use.
using System;

namespace Soomla.Store
{
	public class VirtualItem
	{
		public string Name;
		public string Description;
		public string ID;

		public VirtualItem( string _name, string _description, string _itemId )
		{
			Name = _name;
			Description = _description;
			ID = _itemId;
		}

		public string ItemId { get { return ID; } }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency( string _name, string _description, string _itemId ) : base( _name, _description, _itemId ) {}
	}

	public class VirtualCategory {}

	public abstract class PurchaseType {}

	/// <summary>
	/// Paid with real money through the market's billing.
	/// </summary>
	public class PurchaseWithMarket : PurchaseType
	{
		public string ProductId;
		public double Price;

		public PurchaseWithMarket( string _productId, double _price )
		{
			ProductId = _productId;
			Price = _price;
		}
	}

	/// <summary>
	/// Paid with an amount of another item of the store, usually a currency.
	/// </summary>
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;

		public PurchaseWithVirtualItem( string _targetItemId, int _amount )
		{
			TargetItemId = _targetItemId;
			Amount = _amount;
		}
	}

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		public PurchasableVirtualItem( string _name, string _description, string _itemId, PurchaseType _purchaseType ) : base( _name, _description, _itemId )
		{
			PurchaseType = _purchaseType;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood( string _name, string _description, string _itemId, PurchaseType _purchaseType ) : base( _name, _description, _itemId, _purchaseType ) {}
	}

	/// <summary>
	/// Owned once and for good: its balance never goes above 1.
	/// </summary>
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG( string _name, string _description, string _itemId, PurchaseType _purchaseType ) : base( _name, _description, _itemId, _purchaseType ) {}
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG( string _name, string _description, string _itemId, PurchaseType _purchaseType ) : base( _name, _description, _itemId, _purchaseType ) {}
	}

	public class EquippableVG : LifetimeVG
	{
		private EquippableVG() : base( string.Empty, string.Empty, string.Empty, null ) {}
	}

	public class UpgradeVG : VirtualGood
	{
		private UpgradeVG() : base( string.Empty, string.Empty, string.Empty, null ) {}
	}

	/// <summary>
	/// Giving or buying a pack adds its amount of its currency.
	/// </summary>
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack( string _name, string _description, string _itemId, int _currencyAmount, string _currencyItemId, PurchaseType _purchaseType ) : base( _name, _description, _itemId, _purchaseType )
		{
			CurrencyAmount = _currencyAmount;
			CurrencyItemId = _currencyItemId;
		}
	}

	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException( string _itemId ) : base( "Couldn't find a VirtualItem with itemId: " + _itemId + "." ) {}
	}
}
