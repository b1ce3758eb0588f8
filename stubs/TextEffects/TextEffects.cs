// Stand-in for the text effect components the game took from outside the project (TypefaceAnimator, which
// animates the letters of a Text, and TextBlur): the animation's progress runs over frames, no letters are drawn.
using UnityEngine;

/// <summary>Animates a Text's letters; progress goes from 0 to 1 over Duration seconds once Play is called.</summary>
public class TypefaceAnimator : MonoBehaviour
{
    const float Duration = 1f;

    public float progress = 1f;

    bool isPlaying;

    public void Play()
    {
        this.progress = 0;
        this.isPlaying = true;
    }

    void Update()
    {
        if (!this.isPlaying)
        {
            return;
        }
        this.progress = Mathf.Min(1f, this.progress + Time.deltaTime / Duration);
        this.isPlaying = this.progress < 1f;
    }
}

/// <summary>Blurs a Text (the game only holds a reference to it).</summary>
public class TextBlur : MonoBehaviour
{
}
