using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvafen.Tests
{
    /// <summary>
    /// Builds the parts of screens that their prefabs would hold (prefabs are not written) and hands
    /// them to the program's controllers.
    /// </summary>
    internal static class Views
    {
        /// <summary>A new object with a RectTransform, under parent when one is given, holding a T.</summary>
        public static T Child<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>An InputFieldView with its InputField.</summary>
        public static InputFieldView Input(Transform parent, string name)
        {
            var view = Child<InputFieldView>(parent, name);
            view.inputField = view.gameObject.AddComponent<InputField>();
            return view;
        }

        /// <summary>
        /// Gives the registered controller of type the view and lets the controller bind it, as
        /// UIController.CreateView does after loading the prefab.
        /// </summary>
        public static void Bind(UIType type, ViewPresenter view)
        {
            UIController controller = Singleton<UIManager>.Instance.GetController(type);
            typeof(UIController).GetField("view", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, view);
            typeof(UIController).GetMethod("SetView", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controller, null);
        }
    }
}
