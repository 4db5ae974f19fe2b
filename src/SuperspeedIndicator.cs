/*
 * Each frame sets the image fill to one minus the manager's TimerPercent, skipping frames with no
 * manager assigned.
 */
using Game.Managers;
using Game.MyType;
using UnityEngine;
using UnityEngine.UI;

public class SuperspeedIndicator : MonoBehaviour
{
    public SuperspeedManager superspeedManager;
    [SerializeField]
    private Image image;

    void Update()
    {
        if (superspeedManager != null)
        {
            image.fillAmount = 1 - superspeedManager.TimerPercent;
        }
    }
}
