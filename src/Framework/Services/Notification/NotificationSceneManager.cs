/*
 * Records notifications instead of showing them. Print appends each one to a list, which Printed
 * exposes read-only in print order.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.VF.Notification.Logic
{
    public class DefaultNotification
    {
        public string Text { get; }
        public Sprite Icon { get; }

        /// <summary>
        /// The icon is optional and stays null when omitted.
        /// </summary>
        public DefaultNotification(string p_text, Sprite p_icon = null)
        {
            Text = p_text;
            Icon = p_icon;
        }
    }

    public interface INotificationSceneManager : ILogicManager<ISceneContainer>
    {
        void Print(DefaultNotification p_notification);
    }

    /// <summary>Keeps every printed notification, in order.</summary>
    public class NotificationSceneManager : LogicManager<ISceneContainer>, INotificationSceneManager
    {
        /// <summary>
        /// Print neither checks for null nor removes duplicates, so this list grows with every call
        /// for as long as the manager lives.
        /// </summary>
        private readonly List<DefaultNotification> _printed = new();

        public IReadOnlyList<DefaultNotification> Printed => _printed;

        public NotificationSceneManager(ISceneContainer p_container) : base(p_container)
        {
        }

        public void Print(DefaultNotification p_notification)
        {
            _printed.Add(p_notification);
        }
    }
}
