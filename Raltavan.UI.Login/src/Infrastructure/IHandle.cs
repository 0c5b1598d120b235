namespace Raltavan.UI.Login.Infrastructure
{
    /// <summary>
    /// Typed handler for messages of type TMessage, extending the non-generic IHandle.
    /// </summary>
    public interface IHandle<TMessage> : IHandle
    {
        /// <summary>
        /// Handles the message.
        /// </summary>
        /// <param name="message">The message.</param>
        void Handle(TMessage message);
    }
}
