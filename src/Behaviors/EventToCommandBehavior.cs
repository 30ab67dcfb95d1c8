/*
 * Binds a view's event, chosen by name, to a command through reflection. On attach it looks up the
 * event on the view's runtime type, builds a delegate of that event's handler type over
 * OnEventFired and subscribes it. On detach it removes that same delegate. While attached, the
 * behavior copies the view's BindingContext, so a bound Command follows context changes.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace NorvoNo.Behaviors
{
    /// <summary>
    /// Runs Command when the attached view raises the event named by EventName (for example
    /// TextChanged); the event args are the command parameter. The behavior takes the view's
    /// BindingContext, so Command can be bound to the page's view model.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        private View _associatedObject;
        private EventInfo _eventInfo;
        private Delegate _eventHandler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _associatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnAssociatedBindingContextChanged;
            // EventName is read only here, so it must be set before attaching; changing it later
            // subscribes nothing new.
            RegisterEvent(EventName);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // This must run before _associatedObject is cleared, because RemoveEventHandler needs
            // the view the handler was added to.
            DeregisterEvent();
            bindable.BindingContextChanged -= OnAssociatedBindingContextChanged;
            BindingContext = null;
            _associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        private void RegisterEvent(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // The lookup uses the view's actual type, so an event declared on a subclass of View
            // is found too.
            _eventInfo = _associatedObject.GetType().GetRuntimeEvent(name);
            if (_eventInfo == null)
            {
                throw new ArgumentException($"EventToCommandBehavior: {_associatedObject.GetType().Name} has no event '{name}'.");
            }

            MethodInfo method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEventFired));
            // OnEventFired's (object, EventArgs) signature fits any handler type whose args type
            // derives from EventArgs, which lets one method serve every event name.
            _eventHandler = method.CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(_associatedObject, _eventHandler);
        }

        private void DeregisterEvent()
        {
            // When EventName was empty, nothing was registered, so detaching has nothing to
            // remove.
            if (_eventInfo != null && _eventHandler != null)
            {
                _eventInfo.RemoveEventHandler(_associatedObject, _eventHandler);
            }

            _eventInfo = null;
            _eventHandler = null;
        }

        private void OnEventFired(object sender, EventArgs eventArgs)
        {
            ICommand command = Command;
            // A null Command ignores the event; the same args object goes to both CanExecute and
            // Execute.
            if (command != null && command.CanExecute(eventArgs))
            {
                command.Execute(eventArgs);
            }
        }

        private void OnAssociatedBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _associatedObject.BindingContext;
        }
    }
}
