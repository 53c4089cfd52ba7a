/*
 * Routes messages between classes by message type: listeners are registered per type T, combined
 * into one multicast delegate stored under typeof(T), and called in registration order when a
 * message of that type is raised. A single shared instance, created on first access, owns the
 * dictionary, so AddListener, RemoveListener and Raise must all go through it to reach the same
 * listeners.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// イベントを使ったメッセージ送受信クラス。
/// </summary>
public sealed class EventMessenger
{
    /// <summary>
    /// イベントのデリゲート
    /// </summary>
    public delegate void EventDelegate<T>(T e) where T : EventMessageBase;
    //////////////////////////////////////////////////
    //	プロパティ定義.
    //////////////////////////////////////////////////
    private static EventMessenger instance_;
    public static EventMessenger instance
    {
        get
        {
            // The instance is created on the first read; every later read returns that same
            // object.
            if (instance_ == null)
            {
                instance_ = new EventMessenger();
            }
            return instance_;
        }
    }
    //////////////////////////////////////////////////
    // フィールド定義.
    //////////////////////////////////////////////////
    // AddListener/RemoveListenerでdelegateのDictionaryを動的に生成.
    private readonly Dictionary<Type, Delegate> dicDelegates = new Dictionary<Type, Delegate>();
    //////////////////////////////////////////////////
    // メソッド定義.
    //////////////////////////////////////////////////
    //------------------------------------------------
    // 異なるクラスで相互通信を行う際は、以下3つの関数で通信を行って下さい。
    //------------------------------------------------
    /// <summary>
    /// メッセージに対するリスナー登録
    /// </summary>
    /// <param name="_listener"></param>
    public void AddListener<T>(EventDelegate<T> _listener)
        where T : EventMessageBase
    {
        Delegate listeners;
        // Adding the same listener twice puts it in the invocation list twice, so it is called
        // twice per Raise.
        if (dicDelegates.TryGetValue(typeof(T), out listeners))
        {
            // すでに同じメッセージのリスナー登録がされている場合は加える.
            dicDelegates[typeof(T)] = Delegate.Combine(listeners, _listener);
        }
        else
        {
            // 同じメッセージのリスナー登録がされていない場合は値を突っ込む.
            dicDelegates[typeof(T)] = _listener;
        }
    }

    /// <summary>
    /// メッセージに対するリスナー登録解除
    /// </summary>
    /// <param name="_listener"></param>
    public void RemoveListener<T>(EventDelegate<T> _listener)
        where T : EventMessageBase
    {
        Delegate listeners;
        if (dicDelegates.TryGetValue(typeof(T), out listeners))
        {
            // Delegateから目的のメッセージのリスナー削除を行い、代入する.
            var newDelegate = Delegate.Remove(listeners, _listener);
            // Delegate.Remove returns null once the last listener is gone, and dropping the key
            // then keeps no empty entries. Removing a listener that was never added leaves the
            // list unchanged.
            if (newDelegate == null)
            {
                // 削除の結果なにもイベントに登録されていない場合、キーごと削除する.
                dicDelegates.Remove(typeof(T));
            }
            else
            {
                dicDelegates[typeof(T)] = newDelegate;
            }
        }
    }

    /// <summary>
    /// イベント実行
    /// </summary>
    /// <param name="_eventMessage"></param>
    public void Raise<T>(T _eventMessage)
        where T : EventMessageBase
    {
        // 例外処理
        if (_eventMessage == null)
        {
            throw new ArgumentNullException("_eventMessage");
        }

        Delegate listeners;

        // The key is the compile-time T, not the message's runtime type:
        // Raise<EventMessageBase>(msg) reaches only listeners added as
        // EventDelegate<EventMessageBase>, even when msg is a subclass.
        if (dicDelegates.TryGetValue(typeof(T), out listeners))
        {
            // 参照するメッセージのListenerが登録されていて、
            // かつ、キャストでエラーが発生しなかったとき実行.
            var e = (listeners as EventDelegate<T>);
            if (e != null)
            {
                // An exception thrown by one listener stops the remaining listeners from being
                // called.
                e(_eventMessage);
            }
        }
    }
}
