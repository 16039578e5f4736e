// Stand-in for the maker's event mediator: an in-process mediator that hands each published
// event's payload to the [EventHandler] methods of its subscribers.
using System;
using System.Collections.Generic;
using System.Reflection;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Toolkit.ExceptionManagement;

namespace Torrimex.Navsuite.EventMediatorInterface
{
  [Serializable]
  public class PublishableEventArgs : EventArgs
  {
    public PublishableEventArgs(params object[] payload)
    {
      Payload = payload;
    }

    /// <summary>
    /// The arguments each handler of the event is called with.
    /// </summary>
    public object[] Payload { get; private set; }
  }

  /// <summary>
  /// Marks a method that handles the given PublishableEventArgs type.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
  public class EventHandlerAttribute : Attribute
  {
    public EventHandlerAttribute(Type eventType)
    {
      EventType = eventType;
    }

    public Type EventType { get; private set; }
  }

  /// <summary>
  /// Marks an event that may be published beyond the process; in process it changes nothing.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class RemoteEventAttribute : Attribute
  {
  }
}

namespace Torrimex.Navsuite.EventMediator
{
  public static class EventMediatorFacade
  {
    private static readonly List<object> _Subscribers = new List<object>();

    public static void Subscribe(object subscriber)
    {
      lock (_Subscribers)
        _Subscribers.Add(subscriber);
    }

    /// <summary>
    /// The flag selects a delivery option that an in-process mediator does not have.
    /// </summary>
    public static void Subscribe(object subscriber, bool flag)
    {
      Subscribe(subscriber);
    }

    /// <summary>
    /// Calls the matching handlers of every subscriber in subscription order; a handler's
    /// exception is published and does not stop the others.
    /// </summary>
    public static void Publish(PublishableEventArgs eventArgs)
    {
      object[] subscribers;
      lock (_Subscribers)
        subscribers = _Subscribers.ToArray();

      foreach (object subscriber in subscribers)
      {
        foreach (MethodInfo method in subscriber.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
          foreach (EventHandlerAttribute handler in method.GetCustomAttributes<EventHandlerAttribute>())
          {
            if (handler.EventType != eventArgs.GetType())
              continue;
            try
            {
              method.Invoke(subscriber, eventArgs.Payload);
            }
            catch (TargetInvocationException ex)
            {
              ExceptionManager.Publish(ex.InnerException);
            }
          }
        }
      }
    }
  }
}

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
  [Serializable]
  public class CachedDataSetRefreshedEventArgs : PublishableEventArgs
  {
    public CachedDataSetRefreshedEventArgs(string dataSetName)
      : base(dataSetName)
    {
    }
  }

  [Serializable]
  public class SystemTimeZoneChangedEventArgs : PublishableEventArgs
  {
    public SystemTimeZoneChangedEventArgs(string zoneName)
      : base(zoneName)
    {
    }
  }

  [Serializable]
  public class SystemDateFormatChangedEventArgs : PublishableEventArgs
  {
    public SystemDateFormatChangedEventArgs(string format)
      : base(format)
    {
    }
  }
}
