// Stand-in for the Blend interactivity package (System.Windows.Interactivity), which no registry
// here serves: Interaction.Triggers, EventTrigger and InvokeCommandAction as XAML uses them. An
// EventTrigger subscribes to the named event of the element that holds it and runs its actions.
// Triggers and actions are Freezables held in dependency properties, so bindings in them (such as
// ElementName) resolve against the holding element.
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        // Registered under another name, so that XAML fills the collection that GetTriggers gives.
        private static readonly DependencyProperty ShadowTriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(ShadowTriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(ShadowTriggersProperty, triggers);
            }
            return triggers;
        }
    }

    public sealed class TriggerCollection : FreezableCollection<TriggerBase>
    {
        private readonly DependencyObject owner;

        internal TriggerCollection(DependencyObject owner)
        {
            this.owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                {
                    foreach (TriggerBase trigger in e.OldItems)
                    {
                        trigger.Attach(null);
                    }
                }
                if (e.NewItems != null)
                {
                    foreach (TriggerBase trigger in e.NewItems)
                    {
                        trigger.Attach(this.owner);
                    }
                }
            };
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection(owner);
        }
    }

    [ContentProperty("Actions")]
    public abstract class TriggerBase : Freezable
    {
        private static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("Actions", typeof(FreezableCollection<TriggerAction>), typeof(TriggerBase), new PropertyMetadata(null));

        protected TriggerBase()
        {
            SetValue(ActionsProperty, new FreezableCollection<TriggerAction>());
        }

        public FreezableCollection<TriggerAction> Actions => (FreezableCollection<TriggerAction>)GetValue(ActionsProperty);

        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>Binds the trigger to obj, or unbinds it when obj is null.</summary>
        internal void Attach(DependencyObject obj)
        {
            OnDetaching();
            AssociatedObject = obj;
            if (obj != null)
            {
                OnAttached();
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.Invoke(parameter);
            }
        }
    }

    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.Register("EventName", typeof(string), typeof(EventTrigger), new PropertyMetadata(null, (d, e) =>
            {
                // XAML may set the name after the trigger joined its element: subscribe again.
                var trigger = (EventTrigger)d;
                trigger.OnDetaching();
                trigger.OnAttached();
            }));

        private EventInfo hookedEvent;
        private Delegate handler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        protected override void OnAttached()
        {
            if (AssociatedObject == null || string.IsNullOrEmpty(EventName))
            {
                return;
            }
            hookedEvent = AssociatedObject.GetType().GetEvent(EventName);
            if (hookedEvent == null)
            {
                throw new ArgumentException("No event " + EventName + " on " + AssociatedObject.GetType().Name);
            }
            handler = Delegate.CreateDelegate(hookedEvent.EventHandlerType, this,
                typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance));
            hookedEvent.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            if (hookedEvent != null && AssociatedObject != null)
            {
                hookedEvent.RemoveEventHandler(AssociatedObject, handler);
            }
            hookedEvent = null;
            handler = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventTrigger();
        }
    }

    public abstract class TriggerAction : Freezable
    {
        protected internal abstract void Invoke(object parameter);
    }

    /// <summary>Runs Command (when it can run) each time the trigger fires.</summary>
    public class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommandAction), new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected internal override void Invoke(object parameter)
        {
            var command = Command;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new InvokeCommandAction();
        }
    }
}
