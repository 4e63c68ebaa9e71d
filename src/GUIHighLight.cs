/*
 * Flashes a GUIText to a highlight colour when its text changes, holds for waitTime seconds, then
 * fades it back to defaultColor, using Go tweens on the textColor property.
 */
using UnityEngine;

public class GUIHighLight : MonoBehaviour
{
    public float showTime = 0.3f;
    public float hideTime = 0.5f;
    public float waitTime = 1f;

    public GUIText textField;

    public Color defaultColor;
    public Color highLightColor;
    GoTween _tween;
    public void SetText(string txt)
    {

        if (textField.text != txt)
        {
            textField.text = txt;
            if (_tween != null)
            _tween.complete();
            _tween = Go.to(this,showTime, new GoTweenConfig().colorProp("textColor", highLightColor));
            
            // _timer counts down in Update; -1 marks that the fade-back has already started.
            _timer = waitTime;
        }
    }

    float _timer;

    void Update()
    {
        if (_timer > 0)
            _timer -= Time.deltaTime;
        else
            if (_timer != -1)
            {
                _timer = -1;
                if(_tween!=null)
                    _tween.complete();
                _tween = Go.to(this, hideTime, new GoTweenConfig().colorProp("textColor", defaultColor));
            }
    }

    /// <summary>
    /// Wraps textField.color so that the tween library can animate it by the name textColor.
    /// </summary>
    public Color textColor
    {
        get { return textField.color;} 
        set { textField.color = value; }
    }
}
