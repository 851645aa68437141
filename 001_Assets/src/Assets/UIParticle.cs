/*
 * Makes particles draw in order with their parent UI panel by copying the panel's starting render
 * queue onto the shared material, which changes it for every renderer using that material.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class UIParticle : MonoBehaviour {
	private ParticleSystemRenderer _renderer;

	void  Awake (){
		_renderer = GetComponent<ParticleSystemRenderer>();
		_renderer.sharedMaterial.renderQueue = GetComponentInParent<UIPanel>().startingRenderQueue;
	}
}
