// Stand-in for LuaFramework's framework classes (not the framework): the facade's message
// delivery to views, managers found by name, and Util's network state. Also the in-app browser.
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework
{
    public interface IMessage
    {
        string Name { get; }
        object Body { get; }
    }

    public class Message : IMessage
    {
        public Message(string name, object body) { Name = name; Body = body; }

        public string Name { get; private set; }
        public object Body { get; private set; }
    }

    public interface IView
    {
        void OnMessage(IMessage message);
    }

    public class AppFacade
    {
        static AppFacade mInstance;
        readonly Dictionary<string, List<IView>> views = new Dictionary<string, List<IView>>();

        public static AppFacade Instance { get { return mInstance ?? (mInstance = new AppFacade()); } }

        public void RegisterView(IView view, string name)
        {
            if (!views.ContainsKey(name)) views[name] = new List<IView>();
            views[name].Add(view);
        }

        public void RemoveView(IView view, string name)
        {
            if (views.ContainsKey(name)) views[name].Remove(view);
        }

        /// <summary>OnMessage of each view registered for the name, over a copy of the list.</summary>
        public void SendMessageCommand(string name, object body = null)
        {
            if (!views.ContainsKey(name)) return;
            foreach (IView view in views[name].ToArray()) view.OnMessage(new Message(name, body));
        }

        /// <summary>The T on the active GameObject of that name.</summary>
        public T GetManager<T>(string name) where T : class
        {
            GameObject go = GameObject.Find(name);
            return go == null ? null : go.GetComponent<T>();
        }
    }

    public class View : MonoBehaviour, IView
    {
        protected AppFacade facade { get { return AppFacade.Instance; } }

        protected void RegisterMessage(IView view, List<string> messages)
        {
            foreach (string name in messages) facade.RegisterView(view, name);
        }

        protected void RemoveMessage(IView view, List<string> messages)
        {
            foreach (string name in messages) facade.RemoveView(view, name);
        }

        public virtual void OnMessage(IMessage message) { }
    }

    public class Manager : MonoBehaviour
    {
        protected AppFacade facade { get { return AppFacade.Instance; } }
    }

    public static class Util
    {
        public static bool NetAvailable { get { return Application.internetReachability != NetworkReachability.NotReachable; } }
        public static bool IsWifi { get { return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork; } }
    }
}

/// <summary>The in-app web view: prints the address it would show.</summary>
public static class InAppBrowser
{
    public static void OpenURL(string url) { System.Console.WriteLine("[InAppBrowser] " + url); }
}
