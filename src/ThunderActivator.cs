/*
 * Drives one particle system and its child lights. Activate plays the particles and fades the
 * lights from 0 up to LightIntensity over ActivatedTime. Diactivate stops the particles and fades
 * the lights to 0 over DiactivatedTime. Both first kill the running fades, so two fades never
 * fight over the same light.
 */
using System.Collections.Generic;
using Assets.Scripts.Global;
using DG.Tweening;
using UnityEngine;

public class ThunderActivator : MonoBehaviour
{
    #region PUBLIC MEMBERS
    public float LightIntensity;

    public float ActivatedTime;
    public float DiactivatedTime;
    #endregion

    #region PRIVATE MEMBERS
    private ParticleSystem _Particle;
    private List<DG.Tweening.Tween> _Tweens;
    private Light[] _Lights;
    #endregion

    void Awake()
    {
        _Particle = GetComponent<ParticleSystem>();
        _Lights = GetComponentsInChildren<Light>();

        if (_Tweens == null)
        {
            _Tweens = new List<Tween>();
        }
    }

    void OnEnable()
    {
        // Every re-enable starts with all lights dark.
        if (_Lights != null)
        {
            foreach (Light l in _Lights)
            {
                l.intensity = 0f;
            }
        }
    }

    public void Activate()
    {
        // These checks repeat Awake's setup, so the method works even if another script calls it
        // before Awake has run.
        if (_Particle == null)
        {
            _Particle = GetComponent<ParticleSystem>();
        }

        if (_Lights == null)
        {
            _Lights = GetComponentsInChildren<Light>();
        }

        if (_Tweens == null)
        {
            _Tweens = new List<Tween>();
        }

        foreach (Tween t in _Tweens)
        {
            t.Kill();
        }
        _Tweens.Clear();

        _Particle.Play();
        foreach (Light l in _Lights)
        {
            // Resetting to 0 first makes every activation fade up from dark.
            l.intensity = 0f;
            _Tweens.Add(l.DOIntensity(LightIntensity, ActivatedTime));
        }
    }

    public void Diactivate()
    {
        if (_Particle == null)
        {
            _Particle = GetComponent<ParticleSystem>();
        }

        if (_Lights == null)
        {
            _Lights = GetComponentsInChildren<Light>();
        }

        if (_Tweens == null)
        {
            _Tweens = new List<Tween>();
        }

        foreach (Tween t in _Tweens)
        {
            t.Kill();
        }
        _Tweens.Clear();

        _Particle.Stop();

        foreach (Light l in _Lights)
        {
            // Fades from the current intensity, so deactivating halfway through a fade-in dims
            // smoothly from where it reached.
            _Tweens.Add(l.DOIntensity(0f, DiactivatedTime));
        }
    }
}
