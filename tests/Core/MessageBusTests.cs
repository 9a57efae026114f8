/*
 * Checks that a MessageBus hands each handler only events of the type it subscribed to, and that a
 * handler which unsubscribes during its own call gets that call and no more.
 */
using System;
using System.Collections.Generic;
using Xunit;
using zaltanix.corebase;
using Zaltanix.Kernel;
using Zaltanix.Messaging;

public class MessageBusTests
{
    [Fact]
    public void HandlersGetOnlyTheirEventTypeAndMayUnsubscribeWhileBeingCalled()
    {
        IMessageBusGlobalSubscriber bus = new MessageBus();
        var got = new List<IMessageBusEvent>();
        Action<IMessageBusEvent> once = null;
        once = e => { got.Add(e); bus.UnSubscribe<SyncErrorEvent>(once); };
        Action<IMessageBusEvent> always = got.Add;
        bus.SubscribeToGlobalBus<SyncErrorEvent>(once);
        bus.Subscribe<SyncErrorEvent>(always);

        var first = new SyncErrorEvent();
        var second = new SyncErrorEvent();
        bus.Notify(new LoginOkEvent());
        bus.Notify(first);
        bus.Notify(second);
        bus.UnSubscribe<SyncErrorEvent>(always);
        bus.Notify(new SyncErrorEvent());

        // first arrives twice (once and always), second only through always; LoginOkEvent and the
        // last event reach neither handler.
        Assert.Equal(new IMessageBusEvent[] { first, first, second }, got);
    }
}
