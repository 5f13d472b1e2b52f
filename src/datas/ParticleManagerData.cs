/*
 * Defines the shared state of a particle pool: a list of idle particles, a list of active ones,
 * and events raised when a particle is added or removed.
 */
using datas;
using System.Collections.Generic;
using UnityEngine.Events;

namespace datas
{
    /// <summary>
    /// Concrete UnityEvent subclass carrying one ParticleData argument.
    /// </summary>
    public class ParticleManagerEvent : UnityEvent<ParticleData>
    {
        public ParticleManagerEvent() { }
    }
}

namespace datas
{
    /// <summary>
    /// ParticleController reads and writes these lists; each instance has its own lists and events.
    /// </summary>
    public class ParticleManagerData
    {
        public List<ParticleData> particlePool;
        public List<ParticleData> activeParticles;
        public ParticleManagerEvent particleAddedEvent;
        public ParticleManagerEvent particleRemovedEvent;

        public ParticleManagerData()
        {
            this.particlePool = new List<ParticleData>();
            this.activeParticles = new List<ParticleData>();

            this.particleAddedEvent = new ParticleManagerEvent();
            this.particleRemovedEvent = new ParticleManagerEvent();
        }
    }
}
