// Stand-in for Unity UI's UnityEngine.UI.Selectable, written for this project.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        public bool interactable = true;
        public Navigation navigation;
        /// <summary>
        /// This stub leaves this at its all-zero struct default; Unity starts it at
        /// ColorBlock.defaultColorBlock.
        /// </summary>
        public ColorBlock colors;
        public Graphic targetGraphic;
        public Transition transition = Transition.ColorTint;

        /// <summary>
        /// Interactable when its own flag is set and no enabled CanvasGroup on it or its parents
        /// (up to one that ignores parent groups) blocks interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool ignoreParents = false;
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                    {
                        continue;
                    }
                    if (!group.interactable)
                    {
                        return false;
                    }
                    ignoreParents |= group.ignoreParentGroups;
                }
                if (ignoreParents)
                {
                    break;
                }
            }
            return true;
        }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
    }

    public struct Navigation
    {
        public enum Mode
        {
            Explicit = 4
        }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }
}
