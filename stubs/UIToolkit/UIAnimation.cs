// Stand-in for the sprite UI toolkit's tweens: UIAnimation and Easing.
using System;
using System.Collections;
using UnityEngine;

// Moves one property of an object from start to target over duration seconds, run as a coroutine.
// COORDS reveals a sprite from the left: the value is the shown fraction of its width and frame.
public class UIAnimation
{
    private UIObject _sprite;
    private float _duration;
    private UIAnimationProperty _property;
    private float _start, _target;
    private Func<float, float> _ease;
    private float _fullWidth, _fullHeight;

    public UIAnimation(UIObject sprite, float duration, UIAnimationProperty property, float start, float target, Func<float, float> ease) {
        _sprite = sprite;
        _duration = duration;
        _property = property;
        _start = start;
        _target = target;
        _ease = ease;
        takeSize();
    }

    private void takeSize() {
        UISprite sprite = _sprite as UISprite;
        if (sprite != null) {
            _fullWidth = sprite.real_width;
            _fullHeight = sprite.real_height;
        }
    }

    // Takes the object's present state as the one the animation starts from.
    public void setBeginStateToCurrent() {
        UISprite sprite = _sprite as UISprite;
        takeSize();
        if (_property == UIAnimationProperty.Alpha && sprite != null) {
            _start = sprite.color.a;
        } else if (_property == UIAnimationProperty.Scale) {
            _start = _sprite.scale.x;
        }
    }

    public IEnumerator animate() {
        float elapsed = 0;
        while (elapsed < _duration) {
            apply(Mathf.Lerp(_start, _target, _ease(elapsed / _duration)));
            yield return null;
            elapsed += Time.deltaTime;
        }
        apply(_target);
    }

    private void apply(float value) {
        UISprite sprite = _sprite as UISprite;
        if (_property == UIAnimationProperty.COORDS && sprite != null) {
            sprite.setClippedSizeHrizontal(_fullWidth * value, _fullHeight, false);
            Vector2 size = sprite.manager != null ? sprite.manager.textureSize : new Vector2(1, 1);
            sprite.uvFrameClipped = sprite.uvFrame.rectClippedToBounds(sprite.uvFrame.getWidth(size) * value, sprite.uvFrame.getHeight(size), true, size);
        } else if (_property == UIAnimationProperty.Alpha && sprite != null) {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, value);
        } else if (_property == UIAnimationProperty.Scale) {
            _sprite.scale = new Vector3(value, value, value);
        }
    }
}

public static class Easing
{
    public static class Quartic
    {
        public static float easeIn(float t) {
            return t * t * t * t;
        }

        public static float easeOut(float t) {
            return 1 - easeIn(1 - t);
        }

        public static float easeInOut(float t) {
            return t < 0.5f ? easeIn(t * 2) / 2 : 1 - easeIn((1 - t) * 2) / 2;
        }
    }
}
