using UnityEngine;

namespace Talrevan.UI
{
    public class HideInGameOnBackButton : MonoBehaviour
    {
        void Update()
        {
            // Only the frame the key goes down counts, so holding it does not undo the menu toggle.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Hide();
            }
        }

        private void Hide()
        {
            MenuHandler.Instance.UnLoadMenu();
        }
    }
}
