namespace Raltavan.UI.Login.Keyboard
{
    /// <summary>
    /// Provides a set of pre-defined keyboard layout types.
    /// </summary>
    public enum KeyboardTypes
    {
        /// <summary>
        /// Standard text keyboard
        /// </summary>
        Standard,

        /// <summary>
        /// Numeric keyboard, large buttons numbers only
        /// </summary>
        Numeric,

        /// <summary>
        /// Refill quantities keyboard
        /// </summary>
        RefillQuantity,

        /// <summary>
        /// Numbers Only keyboard - allows minus and dot
        /// </summary>
        NumbersOnly,

        /// <summary>
        /// Dates keyboard
        /// </summary>
        Date,

        /// <summary>
        /// Password keyboard
        /// </summary>
        Password,

        /// <summary>
        /// Time keyboard
        /// </summary>
        Time,
    }
}
