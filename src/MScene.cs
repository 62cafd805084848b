using UnityEngine;
using UnityEngine.UI;

// Base of every scene's script: a VIP player gets the VIP background.
public abstract class MScene : MonoBehaviour {
    public Image imgBackground;
    public Sprite backVip;

    protected virtual void Awake()
    {
        if (PlayerPrefs.GetInt("vip", 0) == 1)
        {
            imgBackground.sprite = backVip;
        }
    }

    public abstract void OnBack_Click();
}
