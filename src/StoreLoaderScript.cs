using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// Registers store event handlers, builds an affordability map of all goods once the store is
/// ready, and grants the starter items the first time.
/// </summary>
public class StoreLoaderScript : MonoBehaviour {
    
    /// <summary>
    /// Keyed by good ID. Stays null until the store finishes initializing, so balance events that
    /// arrive earlier are ignored.
    /// </summary>
    Dictionary<string, bool> dicItemsAffordability_;
        
    void Start()
    {
        //GameObject를 파괴되지 않게 하여 Soomla에 이벤트 리스너를 연결할 수 있게 합니다.
        DontDestroyOnLoad(this);
        
        //Soomla의 모든 이벤트를 받는 핸들러를 등록합니다.
        new StoreEventHandler();
        //SoomlaStore가 초기화 된 후 발생하는 이벤트
        StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized_;
        //재화의 개수가 변화한 후 발생하는 이벤트
        StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged_;
        //SoomlaStore를 초기화 합니다.
        //SoomlaStore가 초기화된 후 "OnSoomlaStoreInitialized" 이벤트가 발생 합니다.
        SoomlaStore.Initialize(new StoreAssetImplementation());
    }
    
    /// <summary>
    /// The in-app billing service is stopped here, on quit, and not in OnDestroy, because a late
    /// shutdown caused ANR errors on Android during version upgrades.
    /// </summary>
    void OnApplicationQuit()
    {
        //백그라운드에서 돌아가고 있는 인앱 서비스 루프 관리자를 종료한다.
        //OnDestroy시 종료하려고 시도해 봤으나
        //종료가 제때 이뤄지지 않으면 Android에서 버전업 할 시 ANR 오류 이슈가 있었음
        SoomlaStore.StopIabServiceInBg();
    }
    
    void OnSoomlaStoreInitialized_() {
        
        //아이템들의 구매 가능 상태를 관리할 때 사용하는 딕셔너리 등록
        dicItemsAffordability_ = new Dictionary<string, bool>();
        
        // Add throws on a duplicate key, so this relies on every good ID being unique and on this
        // handler running once per map.
        foreach (VirtualGood good in StoreInfo.Goods) {
            dicItemsAffordability_.Add(good.ID, StoreInventory.CanAfford(good.ID));
        }
        
        //인앱 서비스 루프 관리자 가동
        SoomlaStore.StartIabServiceInBg();
        
        // 시작 팩을 가지고 있지 않다면 기본 아이템들을 Give 해준다.
        if (StoreInventory.GetItemBalance("start_up_pack")<=0)
        {
            // The start_up_pack balance is the marker for the grant. Its count rises above zero
            // after this block, so the other items are given only once per inventory.
            StoreInventory.GiveItem("start_up_pack", 1);
            StoreInventory.GiveItem("start_up_coin", 1);
            StoreInventory.GiveItem("dj_nadia", 1);
            StoreInventory.GiveItem("music_Start_the_Party", 1);
            StoreInventory.GiveItem("music_Friday_Night", 1);
            StoreInventory.GiveItem("music_Space_Party", 1);
            StoreInventory.GiveItem("music_Air", 1);
            StoreInventory.GiveItem("music_Brand_New_Day", 1);
            StoreInventory.GiveItem("dj_max", 1);
            StoreInventory.GiveItem("music_Give_me_Groove", 1);
            StoreInventory.GiveItem("music_bbuing_bbuing", 1);
            StoreInventory.GiveItem("music_Puzzle_Sampler", 1);
            StoreInventory.GiveItem("music_The_four_seasons", 1);
            StoreInventory.GiveItem("music_Party_feel_it", 1);
            StoreInventory.GiveItem("dj_sky", 1);
            StoreInventory.GiveItem("music_Crush_Mania", 1);
            StoreInventory.GiveItem("music_A-BA-BLA-BEEA", 1);
            StoreInventory.GiveItem("music_Beethoven_Virus", 1);
            StoreInventory.GiveItem("music_BeaTRacer", 1);
            StoreInventory.GiveItem("music_High_Speed_Mania", 1);
        }
    }
    
    /// <summary>
    /// Recomputes affordability for every known good whenever any currency changes, because one
    /// change in balance can flip several items.
    /// </summary>
    void OnCurrencyBalanceChanged_(VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
        /* 
            재화의 개수가 변경되었을 때
            각 상품의 현재 구매 가능 상태를 다시 확인하여 갱신함
        */
        if (dicItemsAffordability_ != null) {
            // The keys are copied first because assigning into a dictionary while iterating its
            // Keys collection throws.
            List<string> goodIDs = new List<string>(dicItemsAffordability_.Keys);

            foreach (string key in goodIDs) {
                dicItemsAffordability_[key] = StoreInventory.CanAfford(key);
            }
        }
        
    }
}
