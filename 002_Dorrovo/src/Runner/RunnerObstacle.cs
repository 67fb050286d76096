/*
 * Makes a scene object react once to the player. The first collision or trigger contact whose
 * collider sits under a RunnerPlayerController calls Apply on every IRunnerObstacleEffect
 * component on the same object, in GetComponents order. Each effect is its own component, so an
 * obstacle's behaviour comes from which effect components it carries. The private helpers find
 * addable effect types by reflection and add or remove effect components on this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerObstacle : MonoBehaviour
    {
        [SerializeField] 
        private bool _keepUntilLevelEnd;
        
        private Type _effectTypeToAdd;
        private bool _triggered;
        
        public bool KeepUntilLevelEnd => _keepUntilLevelEnd;

        private void AddEffect()
        {
            // Does nothing when no type is chosen or the object already has one, so this path adds
            // each effect type at most once.
            if (_effectTypeToAdd == null || GetComponent(_effectTypeToAdd) != null)
            {
                return;
            }

            gameObject.AddComponent(_effectTypeToAdd);
        }
        
        private List<IRunnerObstacleEffect> Effects => GetComponents<IRunnerObstacleEffect>().ToList();

        private void RemoveEffectAt(int index)
        {
            var effects = GetComponents<IRunnerObstacleEffect>();
            if (index < 0 || index >= effects.Length)
            {
                return;
            }

            // DestroyImmediate removes the component at once, so a GetComponents call made right
            // afterwards no longer lists it.
            DestroyImmediate((Component)effects[index]);
        }

        private static IEnumerable<ValueDropdownItem<Type>> GetAddableEffectTypes()
        {
            // Only concrete types in the interface's own assembly that implement it are offered,
            // each labelled with its type name.
            return typeof(IRunnerObstacleEffect).Assembly.GetTypes()
                .Where(t => typeof(IRunnerObstacleEffect).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                .Select(t => new ValueDropdownItem<Type>(t.Name, t));
        }

        private void OnCollisionEnter(Collision collision)
        {
            TryHandle(collision.collider);
        }

        private void OnTriggerEnter(Collider other)
        {
            TryHandle(other);
        }

        private void TryHandle(Collider other)
        {
            // The flag is never cleared, so any later contact, through either callback, does
            // nothing.
            if (_triggered)
            {
                return;
            }

            // GetComponentInParent lets a hit on any child collider of the player count as a hit
            // on the player.
            var player = other.GetComponentInParent<RunnerPlayerController>();
            if (player == null)
            {
                return;
            }

            _triggered = true;

            var effects = GetComponents<IRunnerObstacleEffect>();
            foreach (var effect in effects)
            {
                effect.Apply(player);
            }
        }
    }
}
