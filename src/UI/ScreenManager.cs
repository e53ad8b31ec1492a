/*
 * Keeps screen instances in a list whose last entry is the top of the stack. Adding a screen
 * instantiates its prefab under this transform, places it just before the first popup child, hides
 * the previous top and sends the new screen's event. Replacing adds first and then destroys the
 * old top, and popping destroys the top and re-enables the screen below.
 */
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The stack of screens, children of this transform (the canvas). Popups are children too, after
    /// the screens, so a new screen is placed below any open popup.
    /// </summary>
    public class ScreenManager : MonoSingleton<ScreenManager>
    {
        private List<Screen> m_screens = new List<Screen>();

        public Screen PushScreen(string path, bool pushBehind)
        {
            return PushScreen(LoadScreen(path), pushBehind);
        }

        public Screen PushScreen(Screen prefab, bool pushBehind)
        {
            Debug.Log("[Screen] push " + prefab.name);
            return AddScreen(prefab);
        }

        /// <summary>
        /// The new screen takes the place of the top one.
        /// </summary>
        public Screen ReplaceScreen(string path, bool pushBehind)
        {
            Screen prefab = LoadScreen(path);
            Debug.Log("[Screen] replace " + prefab.name);
            Screen old = GetCurrentScreen();
            Screen screen = AddScreen(prefab);
            // Adding before removing lets AddScreen hide the old top, which is then destroyed.
            m_screens.Remove(old);
            Destroy(old.gameObject);
            return screen;
        }

        public Screen ReplaceAllScreens(string path)
        {
            Screen prefab = LoadScreen(path);
            Debug.Log("[Screen] replaceAll " + prefab.name);
            foreach (Screen screen in m_screens)
            {
                // The list is cleared after the loop, because removing entries while enumerating
                // it would throw.
                Destroy(screen.gameObject);
            }
            m_screens.Clear();
            return AddScreen(prefab);
        }

        /// <summary>
        /// Destroys the top screen; the one below becomes active again.
        /// </summary>
        public void PopScreen()
        {
            Screen top = GetCurrentScreen();
            Debug.Log("[Screen] pop " + top.name);
            m_screens.Remove(top);
            Destroy(top.gameObject);
            // The new top is reactivated and sends its screen event again.
            GetCurrentScreen().ReEnable();
        }

        public int GetScreenStackCount()
        {
            return m_screens.Count;
        }

        public Screen GetCurrentScreen()
        {
            return m_screens.Count > 0 ? m_screens[m_screens.Count - 1] : null;
        }

        private Screen LoadScreen(string path)
        {
            return Resources.Load<GameObject>(path).GetComponent<Screen>();
        }

        private Screen AddScreen(Screen prefab)
        {
            Screen top = GetCurrentScreen();
            Screen screen = Instantiate(prefab, transform);
            screen.name = prefab.name;
            // Instantiate made the screen the last child, so for children [A, P, B] with popup P
            // the index is 1, giving [A, B, P].
            screen.transform.SetSiblingIndex(GetFirstPopupIndex());
            m_screens.Add(screen);
            if (top != null)
            {
                top.gameObject.SetActive(false);
            }
            screen.SendScreenEvent();
            return screen;
        }

        private int GetFirstPopupIndex()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).GetComponent<PopupBase>() != null)
                {
                    return i;
                }
            }
            // With no popup this is the new screen's own index, so it stays last.
            return transform.childCount - 1;
        }
    }
}
