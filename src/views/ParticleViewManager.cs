using System.Collections.Generic;
using UnityEngine;

namespace views {
/// <summary>
/// Draws the active particles of one ParticleManagerData: a sprite per particle under view, made and
/// dropped with the data's events, and placed, scaled and tinted from its ParticleData every frame.
/// SetData must run before Create.
/// </summary>
public class ParticleViewManager : View {

	public datas.ParticleManagerData data;
	public GameObject view;
	public Dictionary<datas.ParticleData, SpriteRenderer> particleViews;

	#region Methods
	public void SetData(datas.ParticleManagerData data) {
		this.data = data;
	}

	public override void Create() {
		view = new GameObject("Particles");
		particleViews = new Dictionary<datas.ParticleData, SpriteRenderer>();

		foreach (var particle in data.activeParticles) {
			ParticleAddedHandler(particle);
		}

		data.particleAddedEvent.AddListener(ParticleAddedHandler);
		data.particleRemovedEvent.AddListener(ParticleRemovedHandler);
	}

	public override void Remove() {
		data.particleAddedEvent.RemoveListener(ParticleAddedHandler);
		data.particleRemovedEvent.RemoveListener(ParticleRemovedHandler);

		GameObject.Destroy(view);
	}

	public override void AdvanceTime(float dt) {
		foreach (var pair in particleViews) {
			pair.Value.transform.localPosition = pair.Key.position;
			pair.Value.transform.localScale = pair.Key.scale;
			pair.Value.color = pair.Key.color;
		}
	}

	private void ParticleAddedHandler(datas.ParticleData particle) {
		var particleView = GameObject.Instantiate(global::references.References.instance.particlePrefab);
		particleView.transform.SetParent(view.transform, false);

		var spriteRenderer = particleView.GetComponent<SpriteRenderer>();
		spriteRenderer.sortingLayerID = particle.layerID;
		spriteRenderer.sortingOrder = particle.layerOrder;
		particleViews.Add(particle, spriteRenderer);
	}

	private void ParticleRemovedHandler(datas.ParticleData particle) {
		GameObject.Destroy(particleViews[particle].gameObject);
		particleViews.Remove(particle);
	}
	#endregion
}

}
