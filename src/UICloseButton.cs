/*
 * On click, closes targetPanel through its IPanel component, which is cached once found. If
 * targetPanel has no IPanel, the click deactivates targetPanel instead. With no targetPanel, it
 * logs an error with this object's hierarchy path.
 */
using UnityEngine;

public class UICloseButton : MonoBehaviour 
{
    public GameObject targetPanel;
    IPanel panel;

    void OnClick()
    {
        if (panel != null)
        {
            panel.Close();
        }
        else
        {
            if(targetPanel != null)
            {
                if(panel == null)
                {
                    panel = (IPanel)targetPanel.GetComponent(typeof(IPanel));
                }
                if(panel != null)
                {
                    panel.Close();
                }
                else
                {
                    NGUITools.SetActive(targetPanel, false);
                }
            }
            else
            {
                Logger.LogError(NGUITools.GetHierarchy(gameObject) + "\nUICloseButton 的 targetPanel为空啊");
            }
        }
    }
}
