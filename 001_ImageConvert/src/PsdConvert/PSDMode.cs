/*
 * Small enums for PSD loading, RLE decoding state, palette parts and layer roles.
 */
namespace PsdConvert {
    public enum PsdLoadMode { Normal, ErrorSkip }
    /// <summary>RLEの制御状態</summary>
    enum RLEMode { Ready, Count, Zero, ZeroCount }
}
namespace ImageConvert.PalletRuns {
    enum PalletPart { All, Lines }
    /// <summary>
    /// Last is not a role; its value, 8, is the count of roles before it and sizes role-indexed
    /// arrays.
    /// </summary>
    enum RoleC { Base, Cover, Border, Lines, Cheek, Erase, Hybrid, CCloud, Last }
}
