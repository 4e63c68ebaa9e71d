// Stand-in for the GoKit tween asset: Go.to tweens a named public property or field of any object
// over game time, driven each frame by a hidden Go behaviour that the engine's host loop updates.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class Go : MonoBehaviour
{
	static Go _instance;
	List<GoTween> _tweens = new List<GoTween>();

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (_instance == null)
		{
			var go = new GameObject("GoKit");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<Go>();
		}
		var tween = new GoTween(target, duration, config);
		_instance._tweens.Add(tween);
		return tween;
	}

	void Update()
	{
		// Later tweens update last, so on a shared property the newest one wins.
		foreach (var tween in _tweens.ToArray())
			tween.update(Time.deltaTime);
		_tweens.RemoveAll(t => t.isComplete);
	}
}

public class GoTween
{
	float _duration, _elapsed;
	List<AbstractTweenProperty> _properties;
	internal bool isComplete;

	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		_duration = duration;
		_properties = new List<AbstractTweenProperty>(config.tweenProperties);
		foreach (var p in _properties)
			p.prepare(target);
	}

	internal void update(float deltaTime)
	{
		if (isComplete)
			return;
		_elapsed += deltaTime;
		// Progress is linear in elapsed time: with duration 2 and 0.5 s elapsed, t is 0.25. This
		// stub has no easing, delay or looping, which GoKit's config supports. A duration of 0
		// jumps to the end on the first update.
		apply(_duration > 0 ? Mathf.Min(_elapsed / _duration, 1f) : 1f);
	}

	public void complete()
	{
		if (!isComplete)
			apply(1f);
	}

	void apply(float t)
	{
		foreach (var p in _properties)
			p.setValue(t);
		isComplete = t >= 1f;
	}
}

public class GoTweenConfig
{
	internal List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
	{
		tweenProperties.Add(tweenProp);
		return this;
	}

	public void clearProperties()
	{
		tweenProperties.Clear();
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue)
	{
		return addTweenProperty(new ColorTweenProperty(propertyName, endValue));
	}
}

public abstract class AbstractTweenProperty
{
	string _propertyName;
	object _target;
	PropertyInfo _property;
	FieldInfo _field;

	protected AbstractTweenProperty(string propertyName)
	{
		_propertyName = propertyName;
	}

	internal void prepare(object target)
	{
		_target = target;
		_property = target.GetType().GetProperty(_propertyName);
		if (_property == null)
			_field = target.GetType().GetField(_propertyName);
		begin(_property != null ? _property.GetValue(target) : _field.GetValue(target));
	}

	protected void set(object value)
	{
		if (_property != null)
			_property.SetValue(_target, value);
		else
			_field.SetValue(_target, value);
	}

	protected abstract void begin(object startValue);
	internal abstract void setValue(float t);
}

public class FloatTweenProperty : AbstractTweenProperty
{
	float _startValue, _endValue, _targetValue;
	bool _isRelative;

	public FloatTweenProperty(string propertyName, float endValue, bool isRelative) : base(propertyName)
	{
		_endValue = endValue;
		_isRelative = isRelative;
	}

	protected override void begin(object startValue)
	{
		_startValue = (float)startValue;
		_targetValue = _isRelative ? _startValue + _endValue : _endValue;
	}

	internal override void setValue(float t)
	{
		set(_startValue + (_targetValue - _startValue) * t);
	}
}

class ColorTweenProperty : AbstractTweenProperty
{
	Color _startValue, _endValue;

	public ColorTweenProperty(string propertyName, Color endValue) : base(propertyName)
	{
		_endValue = endValue;
	}

	protected override void begin(object startValue)
	{
		_startValue = (Color)startValue;
	}

	internal override void setValue(float t)
	{
		set(Color.Lerp(_startValue, _endValue, t));
	}
}

class ScaleTweenProperty : AbstractTweenProperty
{
	Vector3 _startValue, _endValue;

	public ScaleTweenProperty(Vector3 endValue) : base("localScale")
	{
		_endValue = endValue;
	}

	protected override void begin(object startValue)
	{
		_startValue = (Vector3)startValue;
	}

	internal override void setValue(float t)
	{
		set(Vector3.Lerp(_startValue, _endValue, t));
	}
}

public static class GoKitTweenExtensions
{
	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue)
	{
		return Go.to(self, duration, new GoTweenConfig().addTweenProperty(new ScaleTweenProperty(endValue)));
	}
}
