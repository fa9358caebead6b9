using System;

/// <summary>
/// 列挙型の拡張メソッド集クラス
/// </summary>
public static class EnumExtensions
{
    /// <summary>
    /// 指定したフラグが含まれているかどうか
    /// </summary>
    /// <param name="self">評価対象のフラグ</param>
    /// <param name="flag">含まれているか調べるフラグ</param>
    /// <returns>含まれていれば true</returns>
    public static bool HasFlag(this Enum self, Enum flag)
    {
        if (self.GetType() != flag.GetType())
        {
            throw new ArgumentException("flag の型が、現在のインスタンスの型と異なっています。");
        }

        // Both values are widened to ulong so the mask test works for any underlying enum type.
        var selfValue = Convert.ToUInt64(self);
        var flagValue = Convert.ToUInt64(flag);

        // This is true only when every bit of flag is set; a zero flag always gives true.
        return (selfValue & flagValue) == flagValue;
    }
}
