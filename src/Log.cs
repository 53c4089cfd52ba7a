using System.Text;

using UnityEngine;

/// <summary>
/// 独自のログ出力関数
/// </summary>
public sealed class Log
{
    //////////////////////////////////////////////////
    //  フィールド定義.
    //////////////////////////////////////////////////

    private static StringBuilder stringBuilder_ = AppReference.stringBuilder;

    /// <summary>
    /// Unity's logging calls are held in delegates so the output target can be changed in one
    /// place.
    /// </summary>
    private static DelegateLogFunc_ LogNormal_ = Debug.Log;
    private static DelegateLogFunc_ LogWarning_ = Debug.LogWarning;
    private static DelegateLogFunc_ LogError_ = Debug.LogError;

    private delegate void DelegateLogFunc_(object _obj);

    //////////////////////////////////////////////////
    //	コンストラクタ定義.
    //////////////////////////////////////////////////

    public Log()
    {
    }

    /// <summary>
    /// Replaces the shared builder's contents with the value, so each output prints that value.
    /// </summary>
    private static void WriteLog_(object _value)
    {
        stringBuilder_.Length = 0;
        stringBuilder_.Append(_value);
    }

    //////////////////////////////////////////////////
    //	メソッド定義.
    //////////////////////////////////////////////////

    //------------------------------------------------
    //	ステータス関連処理.
    //------------------------------------------------

    /// <summary>
    /// ログ出力.
    /// </summary>
    /// <param name="_value">出力したい文字列</param>
    public static void Output(object _value)
    {
        // ログ書き込み.
        WriteLog_(_value);

        // ログ出力.
        LogNormal_(stringBuilder_.ToString());
    }

    /// <summary>
    /// ログ出力(WARNING用).
    /// </summary>
    /// <param name="_value">出力したい文字列</param>
    public static void OutputWarning(object _value)
    {
        // ログ書き込み.
        WriteLog_(_value);

        // ログ出力.
        LogWarning_(stringBuilder_.ToString());
    }

    /// <summary>
    /// ログ出力(ERROR用).
    /// </summary>
    /// <param name="_value"></param>
    public static void OutputError(object _value)
    {
        // ログ文書き込み.
        WriteLog_(_value);

        // ログ出力.
        LogError_(stringBuilder_.ToString());
    }

    /// <summary>
    /// Prints a fixed marker message to show that execution reached the calling point.
    /// </summary>
    public static void PrintCheckMsg()
    {
        WriteLog_("Past the here!");

        LogNormal_(stringBuilder_.ToString());
    }
}
