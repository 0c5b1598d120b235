namespace NursingWorkStation.Keyboard
{
    public enum KeyboardTypes
    {
        /// <summary>
        /// A standard on screen keyboard
        /// </summary>
        Standard = 0,

        /// <summary>
        /// A numeric keypad based keyboard
        /// </summary>
        Numeric = 1,

        /// <summary>
        /// A refill specific keyboard
        /// </summary>
        RefillQuantity = 2,

        /// <summary>
        /// A numbers only keyboard for a specific screen.
        /// </summary>
        NumbersOnly = 3,

        /// <summary>
        /// Date keyboard
        /// </summary>
        Date = 4,

        /// <summary>
        /// Not documented like the others.
        /// </summary>
        Password = 5
    }
}
