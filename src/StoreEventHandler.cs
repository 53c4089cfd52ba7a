/*
 * Constructing an instance subscribes one of its methods to each of 19 static StoreEvents events.
 * Every handler body shown is empty, so receiving an event has no effect here. The instance must
 * be constructed before any event it should see is raised.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

//! Soomla Store의 Event Handler
public class StoreEventHandler
{
    /// <summary>
    /// These subscriptions are never removed, so the static events keep this instance reachable.
    /// Constructing a second instance makes each event call both sets of handlers.
    /// </summary>
    public StoreEventHandler()
    {
        StoreEvents.OnMarketPurchase                += onMarketPurchase;
        StoreEvents.OnMarketRefund                  += onMarketRefund;
        StoreEvents.OnItemPurchased                 += onItemPurchased;
        StoreEvents.OnGoodEquipped                  += onGoodEquipped;
        StoreEvents.OnGoodUnEquipped                += onGoodUnequipped;
        StoreEvents.OnGoodUpgrade                   += onGoodUpgrade;
        StoreEvents.OnBillingSupported              += onBillingSupported;
        StoreEvents.OnBillingNotSupported           += onBillingNotSupported;
        StoreEvents.OnMarketPurchaseStarted         += onMarketPurchaseStarted;
        StoreEvents.OnItemPurchaseStarted           += onItemPurchaseStarted;
        StoreEvents.OnUnexpectedErrorInStore        += onUnexpectedErrorInStore;
        StoreEvents.OnCurrencyBalanceChanged        += onCurrencyBalanceChanged;
        StoreEvents.OnGoodBalanceChanged            += onGoodBalanceChanged;
        StoreEvents.OnMarketPurchaseCancelled       += onMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsStarted    += onRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished   += onRestoreTransactionsFinished;
        StoreEvents.OnSoomlaStoreInitialized        += onSoomlaStoreInitialized;
        StoreEvents.OnIabServiceStarted             += onIabServiceStarted;
        StoreEvents.OnIabServiceStopped             += onIabServiceStopped;
    }

    /// <summary>
    /// Each signature must match its event's delegate type, or the matching += in the constructor
    /// fails to compile.
    /// </summary>
    public void onMarketPurchase( PurchasableVirtualItem pvi, string payload, Dictionary<string,string> extra )
    {
        // 결제 성공/종료 시 호출되어짐
    }

    public void onMarketRefund( PurchasableVirtualItem pvi )
    {
    }

    public void onItemPurchased( PurchasableVirtualItem pvi, string payload )
    {
    }

    public void onGoodEquipped( EquippableVG good )
    {
    }

    public void onGoodUnequipped( EquippableVG good )
    {
    }

    public void onGoodUpgrade( VirtualGood good, UpgradeVG currentUpgrade )
    {
    }

    public void onBillingSupported()
    {
    }

    public void onBillingNotSupported()
    {
    }

    public void onMarketPurchaseStarted( PurchasableVirtualItem pvi )
    {
    }

    public void onItemPurchaseStarted( PurchasableVirtualItem pvi )
    {
    }

    public void onMarketPurchaseCancelled( PurchasableVirtualItem pvi )
    {
    }

    public void onUnexpectedErrorInStore( string message )
    {
    }

    public void onCurrencyBalanceChanged( VirtualCurrency virtualCurrency, int balance, int amountAdded )
    {
    }

    public void onGoodBalanceChanged( VirtualGood good, int balance, int amountAdded )
    {
    }

    public void onRestoreTransactionsStarted()
    {
    }

    public void onRestoreTransactionsFinished( bool success )
    {
    }

    /// <summary>
    /// This runs only if the instance was constructed before the store finished initializing.
    /// </summary>
    public void onSoomlaStoreInitialized()
    {
    }

    public void onIabServiceStarted()
    {
    }

    public void onIabServiceStopped()
    {
    }

}
