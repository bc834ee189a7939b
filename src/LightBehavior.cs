/*
 * Registers a light in the GlobalLightRegister list matching its object's "Cull n" layer while the
 * object is enabled, and removes it when the object is disabled. Animate and Infinite both tween
 * the light's range up and then back to zero with DOTween, then return the object to the pool. The
 * tweens are stored so that OnDisable can kill them when a pooled object is switched off.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class LightBehavior : MonoBehaviour {

    Light _Light;
    /// <summary>
    /// Tweens started by Animate or Infinite. OnDisable kills and clears them, so a reused pooled
    /// object starts with none.
    /// </summary>
    List<Tween> _Tweens;

    void Awake()
    {
        _Tweens = new List<Tween>();
    }

	void OnEnable () 
    {  

        // The Light is looked up once, on the first enable, and reused on later pooled reuses.
        if (_Light == null)
        {
            _Light = GetComponent<Light>();
        }

        // The layers are checked in order, and an object on none of the four layers is not
        // registered. GlobalLightRegister.Instance must already be set when this runs.
        if (gameObject.layer == LayerMask.NameToLayer("Cull 1"))
        {
            GlobalLightRegister.Instance.LightBat1.Add(_Light);
        }
        else if (gameObject.layer == LayerMask.NameToLayer("Cull 2"))
        {
            GlobalLightRegister.Instance.LightBat2.Add(_Light);
        }
        else if (gameObject.layer == LayerMask.NameToLayer("Cull 3"))
        {
            GlobalLightRegister.Instance.LightBat3.Add(_Light);
        }
        else if (gameObject.layer == LayerMask.NameToLayer("Cull 4"))
        {
            GlobalLightRegister.Instance.LightBat4.Add(_Light);
        }
    }

    public void Animate(float range, float time)
    {
        if (_Light != null)
        {
            // Grows the range from its current value to the target over one second.
            _Tweens.Add(DOTween.To(() => _Light.range, x => _Light.range = x, range, 1f));
            // Starts after a delay of time minus one second and shrinks the range to zero over one
            // second. For example, with time 5 the range grows from 0 to 1 s, holds, shrinks from
            // 4 to 5 s, and then the object goes back to the pool.
            _Tweens.Add(DOTween.To(() => _Light.range, x => _Light.range = x, 0, 1f).SetDelay(time - 1f).OnComplete(() => PoolingSystem.DestroyAPS(gameObject, true)));
        }
        
    }

    public void Infinite(float range, float time)
    {
        if (_Light != null)
        {
            _Tweens.Add(DOTween.To(() => _Light.range, x => _Light.range = x, range, 1f));
            _Tweens.Add(DOTween.To(() => _Light.range, x => _Light.range = x, 0, 1f).SetDelay(time - 1f).OnComplete(() => PoolingSystem.DestroyAPS(gameObject, true)));
        }
    }

    void OnDisable()
    {
        // Removal uses the layer the object has at disable time, with the same branching as
        // OnEnable.
        if (gameObject.layer == LayerMask.NameToLayer("Cull 1"))
        {
            GlobalLightRegister.Instance.LightBat1.Remove(_Light);
        }
        else if (gameObject.layer == LayerMask.NameToLayer("Cull 2"))
        {
            GlobalLightRegister.Instance.LightBat2.Remove(_Light);
        }
        else if (gameObject.layer == LayerMask.NameToLayer("Cull 3"))
        {
            GlobalLightRegister.Instance.LightBat3.Remove(_Light);
        }
        else if (gameObject.layer == LayerMask.NameToLayer("Cull 4"))
        {
            GlobalLightRegister.Instance.LightBat4.Remove(_Light);
        }

        // Killing a tween does not complete it, so the pending return-to-pool callback of an
        // interrupted tween does not run.
        foreach(var Tween in _Tweens)
        {
            Tween.Kill();
        }
        _Tweens.Clear();
    }
}
