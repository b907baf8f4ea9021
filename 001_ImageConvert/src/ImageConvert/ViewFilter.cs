/*
 * Filter choices with explicit numeric values 0 to 2.
 */
namespace ImageConvert {
    /// <summary>フィルター適用の色味確童用:Bitmpへのかるい変更を備える</summary>
    public enum ViewFilter {
        None = 0, Pale = 1, Test2 = 2
    }
}
