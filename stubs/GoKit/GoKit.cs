// Stand-in for the GoKit tween library: tweens that move (world position) or scale (local scale) a Transform
// over a duration with the engine's frames, in scaled time, and call back at the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Only three of GoKit's many ease types exist in this stub.
/// </summary>
public enum GoEaseType { Linear, BackIn, BackOut }

public class GoTweenConfig {
	internal Vector3? positionEnd, scaleEnd;
	internal bool positionRelative, scaleRelative;
	internal GoEaseType easeType;
	internal Action<AbstractGoTween> completeHandler;

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) {
		positionEnd = endValue;
		positionRelative = isRelative;
		return this;
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false) {
		return Scale(new Vector3(endValue, endValue, endValue), isRelative);
	}

	internal GoTweenConfig Scale(Vector3 endValue, bool isRelative) {
		scaleEnd = endValue;
		scaleRelative = isRelative;
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType) {
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) {
		completeHandler = onComplete;
		return this;
	}
}

public abstract class AbstractGoTween {
	/// <summary>Advances the tween; true when it has ended.</summary>
	internal abstract bool Step(float deltaTime);
}

/// <summary>Takes its start values on its first frame; a tween whose target is destroyed is dropped.</summary>
public class GoTween : AbstractGoTween {
	const float BackOvershoot = 1.70158f;
	readonly Transform target;
	readonly float duration;
	readonly GoTweenConfig config;
	readonly Action<AbstractGoTween> onComplete;
	float elapsed;
	bool started;
	Vector3 startPosition, startScale;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null) {
		// The target must be a Transform: any other object throws an InvalidCastException here,
		// unlike GoKit, whose tweens set the named properties of any object.
		this.target = (Transform)target;
		this.duration = duration;
		this.config = config;
		this.onComplete = onComplete;
	}

	internal override bool Step(float deltaTime) {
		if (target == null) return true;
		if (!started) {
			started = true;
			startPosition = target.position;
			startScale = target.localScale;
		}
		elapsed += deltaTime;
		if (elapsed >= duration - 1e-5f) elapsed = duration;
		float t = duration > 0f ? Ease(elapsed / duration) : 1f;
		if (config.positionEnd.HasValue) target.position = Between(startPosition, config.positionEnd.Value, config.positionRelative, t);
		if (config.scaleEnd.HasValue) target.localScale = Between(startScale, config.scaleEnd.Value, config.scaleRelative, t);
		if (elapsed < duration) return false;
		config.completeHandler?.Invoke(this);
		onComplete?.Invoke(this);
		return true;
	}

	static Vector3 Between(Vector3 start, Vector3 end, bool isRelative, float t) {
		if (isRelative) end = start + end;
		return start + (end - start) * t;
	}

	float Ease(float t) {
		const float s = BackOvershoot;
		switch (config.easeType) {
			case GoEaseType.BackIn:
				return t * t * ((s + 1f) * t - s);
			case GoEaseType.BackOut:
				t -= 1f;
				return t * t * ((s + 1f) * t + s) + 1f;
			default:
				return t;
		}
	}
}

/// <summary>The running tweens, stepped each frame after Update.</summary>
public static class Go {
	static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

	static Go() {
		EngineHooks.AfterUpdate += Update;
		EngineHooks.WorldReset += tweens.Clear;
	}

	public static void addTween(AbstractGoTween tween) {
		tweens.Add(tween);
	}

	static void Update() {
		foreach (var tween in tweens.ToList()) {
			if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
		}
	}
}

public static class GoKitTweenExtensions {
	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false) {
		var tween = new GoTween(self, duration, new GoTweenConfig().position(endValue, isRelative));
		Go.addTween(tween);
		return tween;
	}

	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false) {
		var tween = new GoTween(self, duration, new GoTweenConfig().Scale(endValue, isRelative));
		Go.addTween(tween);
		return tween;
	}
}
