using UnityEngine;

/// <summary>
/// Fades the screen in when the scene starts, and out before loading another level. There is no
/// art here: the fade is the alpha number alone.
/// </summary>
public class ScreenFadeInOut : MonoBehaviour
{
    public float fadeSpeed;
    public float alpha = 1f;

    public delegate void OnFinishFade();
    public event OnFinishFade finishFadeIn;

    bool fadingIn = true;
    int levelToLoad = -1;

    void Update()
    {
        if (this.fadingIn)
        {
            this.alpha = System.Math.Max(0f, this.alpha - this.fadeSpeed * Time.deltaTime);
            if (this.alpha == 0f)
            {
                this.fadingIn = false;
                if (this.finishFadeIn != null)
                {
                    this.finishFadeIn();
                }
            }
        }
        else if (this.levelToLoad >= 0)
        {
            this.alpha = System.Math.Min(1f, this.alpha + this.fadeSpeed * Time.deltaTime);
            if (this.alpha == 1f)
            {
                Application.LoadLevel(this.levelToLoad);
            }
        }
    }

    public void FadeOut(int level)
    {
        this.fadingIn = false;
        this.levelToLoad = level;
    }
}
