// Stands in for the Unity engine's UI: texts, images and buttons with the fields the game's scripts
// set, and the buttons' click lists that the scenes wire as a scene file would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A named blank placeholder for art.</summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public static class Screen
    {
        public static int height = 1080;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        internal List<Action> listeners = new List<Action>();

        public ButtonClickedEvent onClick { get { return new ButtonClickedEvent(listeners); } }

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners;

            internal ButtonClickedEvent(List<Action> listeners)
            {
                this.listeners = listeners;
            }

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            /// <summary>Runs every handler in order; one that throws is logged and the rest still run.</summary>
            public void Invoke()
            {
                foreach (Action call in listeners.ToArray())
                {
                    try
                    {
                        call();
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
            }
        }
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth, minHeight;
    }
}
