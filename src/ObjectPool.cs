/*
 * Keeps a fixed number of clones of one object and lends them out. Initialization builds the
 * clones inactive, BorrowObject activates and hands out a free one, ReturnObject deactivates it
 * and frees its slot, and Dispose destroys them all. Each slot's active flag marks it as lent, and
 * enumerating the pool yields only lent objects. The pool never grows, so when every clone is
 * lent, BorrowObject returns null.
 */
using System;
using System.Collections;

using UnityEngine;

public class ObjectPool : IDisposable, IEnumerable
{
    //////////////////////////////////////////////////
    //	フィールド定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// プールしているオブジェクトの配列情報.
    /// </summary>
    private PoolElement[] arrayElement_;

    /// <summary>
    /// プール要素の構造体
    /// </summary>
    private struct PoolElement
    {
        /// <summary>
        /// アクティブ状態かどうか.
        /// </summary>
        public bool active;

        /// <summary>
        /// プール要素.
        /// </summary>
        public GameObject gameObject;
    }

    //////////////////////////////////////////////////
    //	継承メソッド定義.
    //////////////////////////////////////////////////

    //------------------------------------------------
    //	列挙(コルーチン)処理.
    //------------------------------------------------

    /// <summary>
    /// 列挙処理.
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetEnumerator()
    {
        if (null == arrayElement_) { yield break; }

        int index = 0;
        int max = arrayElement_.Length;

        while (index < max)
        {
            PoolElement targetElement = arrayElement_[index];

            // Only lent objects are yielded, in slot order. The flag is read as each step is
            // reached, so a return made between steps is seen.
            if (targetElement.active)
            {
                yield return targetElement.gameObject;
            }

            ++index;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_original"></param>
    /// <param name="_count"></param>
    public void Initialization(UnityEngine.Object _original, uint _count)
    {
        // Since _count is unsigned, this returns only for zero, leaving any existing pool as it
        // was.
        if (0 >= _count) { return; }

        // 初期化.
        Dispose();

        // オブジェクトプールの生成.
        arrayElement_ = new PoolElement[_count];

        // Dispose above destroyed the clones of any earlier pool, so calling Initialization again
        // replaces the pool rather than adding to it.
        for (int index = 0; index < _count; ++index)
        {
            PoolElement element;
            element = new PoolElement();
            element.active = false;
            element.gameObject = UnityEngine.Object.Instantiate(_original) as GameObject;
            // Clones start inactive and unlent, so each must be borrowed before it shows in the
            // scene.
            element.gameObject.SetActive(false);
            arrayElement_[index] = element;
        }
    }

    //------------------------------------------------
    //	汎用メソッド.
    //------------------------------------------------

    /// <summary>
    /// 破棄.
    /// </summary>
    public void Dispose()
    {
        // 配列が空だったら終了.
        if (arrayElement_ == null) { return; }

        int count = arrayElement_.Length;

        for (int i = 0; i < count; ++i)
        {
            UnityEngine.Object.Destroy(arrayElement_[i].gameObject);
            // Clearing the reference means ReturnObject no longer matches these objects.
            arrayElement_[i].gameObject = null;
        }
    }

    /// <summary>
    /// 貸出.
    /// </summary>
    /// <returns>貸し出す GameObject を返します。</returns>
    public GameObject BorrowObject()
    {
        // 配列が空だったら終了.
        if (null == arrayElement_) { return null; }

        int max = arrayElement_.Length;
        for (int index = 0; index < max; ++index)
        {
            // The first free slot in index order is lent; for example, with slots 0 and 1 lent and
            // slot 2 free, slot 2 is returned.
            if (!arrayElement_[index].active)
            {
                arrayElement_[index].active = true;
                arrayElement_[index].gameObject.SetActive(true);
                return arrayElement_[index].gameObject;
            }
        }

        return null;
    }

    public void ReturnObject(GameObject _targetObject)
    {
        if (null == arrayElement_ || null == _targetObject) { return; }

        int max = arrayElement_.Length;

        // Matching stops at the first slot holding the object, and returning an object twice just
        // leaves it inactive.
        for (int i = 0; i < max; ++i)
        {
            // An object not from this pool, or returned after Dispose has cleared the entries, is
            // ignored.
            if (_targetObject.Equals(arrayElement_[i].gameObject))
            {
                arrayElement_[i].active = false;
                arrayElement_[i].gameObject.SetActive(false);
                break;
            }
        }
    }


}
