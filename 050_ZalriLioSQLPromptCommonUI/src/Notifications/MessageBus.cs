using System;
using MediatR;

namespace ZalriLio.SQLPrompt.CommonUI.Notifications
{
    /// <summary>
    /// The add-in's one notification bus (MediatR): Publish hands a notification to every
    /// INotificationHandler of its type and returns when they are done. No handler is in the
    /// tree, so a notification published here reaches none.
    /// </summary>
    public sealed class MessageBus
    {
        public static MessageBus Instance { get; } = new MessageBus();

        private readonly IMediator _mediator = new Mediator(type => Array.CreateInstance(type.GetGenericArguments()[0], 0));

        public void Publish<TNotification>(TNotification notification) where TNotification : INotification
        {
            _mediator.Publish(notification).GetAwaiter().GetResult();
        }
    }
}
