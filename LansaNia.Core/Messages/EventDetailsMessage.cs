/*
 * Carries one event model through the MvvmCross messenger. The event is set once in the
 * constructor and is read-only to everything else.
 */
using MvvmCross.Plugin.Messenger;
using LansaNia.Core.Models.Events;

namespace LansaNia.Core.Messages
{
    public class EventDetailsMessage : MvxMessage
    {
        public EventDetailsMessage(object sender, EventItemModel @event) : base(sender)
        {
            Event = @event;
        }

        public EventItemModel Event { get; private set; }
    }
}
