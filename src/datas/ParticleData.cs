/*
 * Holds one particle's current position, scale and colour, its start and end values, its lifespan
 * and remaining life, optional easing curves, a start delay and layer settings. InitParticle sets
 * the current values to the start values. ParticleController.AdvanceTime then moves them toward
 * the end values as life runs down.
 */
using UnityEngine;

namespace datas
{
    public class ParticleData
    {
        public ParticleType type;
        public Vector3 position;
        public Vector3 scale;
        public Color color;

        public float lifespan;
        public float life;
        public Vector3 startPosition;

        public Vector3 startScale;

        public Color startColor;

        public Vector3 endPosition;
        public Vector3 endScale;

        public Color endColor;

        public AnimationCurve positionCurve;
        public AnimationCurve scaleCurve;
        public AnimationCurve colorCurve;
        public float delay ;
        public int layerID;
        public int layerOrder ;
        /// <summary>
        /// When false, the particle is kept at zero scale while its delay counts down.
        /// </summary>
        public bool delayVisible = true;

        public ParticleData()
        {
        }

        /// <summary>
        /// Sets life to the full lifespan. delay, layerOrder and delayVisible are not touched here.
        /// </summary>
        public void InitParticle(ParticleType type, int layerID, Vector3 startPosition, Vector3 startScale, Color startColor, float lifespan, Vector3 destPosition, Vector3 destScale, Color endColor, AnimationCurve positionCurve = null, AnimationCurve scaleCurve = null, AnimationCurve colorCurve = null)
        {
            this.type = type;
            this.layerID = layerID;
            position = this.startPosition = startPosition;
            scale = this.startScale = startScale;
            color = this.startColor = startColor;
            this.lifespan = this.life = lifespan;
            this.endPosition = destPosition;
            this.endScale = destScale;

            this.endColor = endColor;
            this.positionCurve = positionCurve;
            this.scaleCurve = scaleCurve;
            this.colorCurve = colorCurve;
        }

        /// <summary>
        /// Restores only the two fields that InitParticle leaves alone, apart from delay.
        /// </summary>
        public void Reset()
        {
            this.delayVisible = true;
            this.layerOrder = 0;
        }
    }
}
