/*
 * Runs a pooled particle system over a ParticleManagerData, which SetData (or assigning the data
 * field) must supply before any other call. Particles are taken from the pool and registered with
 * AddParticle. Each AdvanceTime call counts down their delay, ages them, and interpolates
 * position, colour and scale between their start and end values. When a particle's life runs out
 * it is removed and put back into the pool. Adding and removing a particle raise the data's
 * events, so listeners can follow the active list.
 */
using UnityEngine;
using System.Collections.Generic;
using datas;

namespace controllers
{
	public class ParticleController : Controller
	{
        public ParticleManagerData data;
        /// <summary>
        /// When true, AddParticle and RemoveParticle return at once, leaving the lists and events
        /// untouched.
        /// </summary>
        public bool isFake = false;

        public ParticleController()
	    {
        }

        public void SetData(ParticleManagerData data)
        {
            this.data = data ;
        }

        /// <summary>
        /// Pops the last pooled entry so the list removal stays cheap, or builds a new particle
        /// when the pool is empty. Reset only restores delayVisible and layerOrder; every other
        /// field keeps the values from its previous use until the caller overwrites them.
        /// </summary>
        public ParticleData GetParticleFromPool()
        {
            ParticleData p;
            int index = this.data.particlePool.Count;
            if (index > 0)
            {
                p = this.data.particlePool[--index];
                this.data.particlePool.RemoveAt(index);
            }
            else
            {
                p = new ParticleData();
            }

            p.Reset();
            return p ;
        }

        public void ReturnParticleToPool(ParticleData particle)
        {
            // No check is made whether the particle is already pooled or still in activeParticles.
            this.data.particlePool.Add(particle);
        }

        public void AddParticle(ParticleData particle)
        {
            if (isFake)
            {
                return;
            }

			// The particle is already in activeParticles when the added event reaches listeners.
			this.data.activeParticles.Add (particle) ;
            this.data.particleAddedEvent.Invoke(particle);
		}

		public void RemoveParticle(ParticleData particle)
        {
            if (isFake)
            {
                return;
            }

			this.data.activeParticles.Remove (particle) ;
            this.data.particleRemovedEvent.Invoke(particle);
		}

        public void RemoveAllParticles()
        {
            // Walks backwards because each RemoveParticle call shrinks activeParticles. Particles
            // removed here are not added back to the pool.
            for (int i = this.data.activeParticles.Count - 1; i >= 0; --i)
            {
                RemoveParticle(this.data.activeParticles[i]); 
            }
        }

		public override void AdvanceTime (float dt)
        {
            List<ParticleData> particles = this.data.activeParticles  ;
            ParticleData part ;

            // Iterates from the end so that removing a dead particle does not shift entries still
            // to be visited.
            for (int i = particles.Count - 1; i >=0; --i)
            {
                part = particles[i];

                // Delay countdown
                if (part.delay > 0)        
                {
                    if (!part.delayVisible)
                    {
                        // A particle hidden during its delay keeps a zero scale until the
                        // interpolation below first runs.
                        part.scale = Vector3.zero;
                    }
                    // Life does not drop while the delay lasts. Any overshoot below zero is
                    // discarded rather than taken from life, so aging starts on the next call.
                    part.delay -= dt;
                    continue;
                }

                // Update the life of the particle
                part.life -= dt;
                // Check if the particle has died
                if (part.life <= 0)
                {
                    RemoveParticle(part);
                    // The particle is removed from the active list first, then pooled, so it is
                    // never in both lists at once.
                    ReturnParticleToPool(part);
                }
                else
                {
                    // The time percentage as a value between 0 and 1.
                    float t = 1 - (part.life / part.lifespan);

                    // A null curve means linear progress. A curve's output outside 0..1 is clamped
                    // by the Unity Lerp calls below.
                    float positionT = part.positionCurve == null ? t : part.positionCurve.Evaluate(t);

                    float scaleT = part.scaleCurve == null ? t : part.scaleCurve.Evaluate(t);

                    float colorT = part.colorCurve == null ? t : part.colorCurve.Evaluate(t);

                    part.position = Vector3.Lerp(part.startPosition,
                                                 part.endPosition,
                                                 positionT);
                    

                    part.color = Color.Lerp(part.startColor,
                                            part.endColor,
                                            colorT);

                    part.scale = Vector3.Lerp(part.startScale,
                                              part.endScale,
                                              scaleT);
                }
            }
        }

        public void SetFake(bool isFake)
        {
            this.isFake = isFake;
        }
	}
}
