/*
 * Data asset with the runner mode's tunable values: content references, lane geometry, speed
 * limits, jump shape, boost cap, track distances, health timings and tutorial timings. The player
 * factory and player controller read it directly. No value is validated here, so ranges hold only
 * where consuming code clamps them.
 */
using Dorrovo.Assets;
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Dorrovo.Runner
{
    [CreateAssetMenu(
        fileName = "RunnerSettings",
        menuName = "Static Data/RunnerSettings",
        order = 1800)]
    public sealed class RunnerSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(RunnerSettings);

        [Header("Content")]
        [AssetReferenceComponentRestriction(typeof(RunnerMapView))]
        public AssetReferenceT<GameObject> MapReference;
        /// <summary>
        /// RunnerPlayerFactory loads this reference for every player it creates.
        /// </summary>
        [AssetReferenceComponentRestriction(typeof(RunnerPlayerController))]
        public AssetReferenceT<GameObject> PlayerReference;
        public RunnerLevelDefinition[] Levels;
        [Tooltip("Fallback floor tile used when a row's tile prefab fails to load")]
        [AssetReferenceComponentRestriction(typeof(RunnerTile))]
        public AssetReferenceT<GameObject> DefaultFloorTile;

        [Header("Lanes")]
        public float LaneWidth = 3f;
        /// <summary>
        /// The player converts this to a 0-based index, so 2 places it at X 4.5 with the default
        /// width.
        /// </summary>
        [Tooltip("1-based lane number where the player starts (1 = leftmost)")]
        public int StartLane = 2;

        [Header("Speed")]
        public float DefaultSpeed = 8f;
        public float MinSpeed = 3f;
        public float MaxSpeed = 22f;
        public float AccelerationRate = 7f;

        [Header("Lane Move")]
        [Tooltip("Inset from tile edge used as the extreme reachable X position for the scooter")]
        public float LaneEdgeInset = 0.5f;
        [Tooltip("Speed of lateral movement in units/second while key is held")]
        public float LaneMoveSpeed = 9f;
        /// <summary>
        /// Multiplied by frame time before the lerp, so larger values follow the target faster.
        /// </summary>
        [Tooltip("Lerp factor for visual smoothing toward target X")]
        public float LaneSmoothSpeed = 12f;

        [Header("Jump")]
        public float JumpHeight = 2.5f;
        public float JumpHalfDuration = 0.4f;
        /// <summary>
        /// With the defaults, an airborne jump can restart after 0.9 * 0.8 = 0.72 seconds.
        /// </summary>
        [Tooltip("Fraction of the previous jump's duration that must elapse before a new jump can be started while still airborne")]
        public float JumpRestartThreshold = 0.9f;

        [Header("Speed Boost")]
        [Tooltip("Maximum total bonus that can be applied to min/max speed at once; stacking beyond this is tracked but not applied")]
        public float MaxSpeedBonus = 10f;

        [Header("Track")]
        [Tooltip("Total distance ahead of the player to keep tiles spawned")]
        public float LookAheadDistance = 50f;
        [Tooltip("Distance behind the player before tiles are destroyed")]
        public float LookBehindDistance = 15f;

        [Header("Counters")]
        [Tooltip("Key of the RunnerCounters entry that tracks pedestrians hit/passed")]
        public string PedestrianCounterKey = "pedestrian";

        [Header("Level Complete")]
        [Tooltip("Delay after level completion before the outro dialog/fade plays")]
        public float LevelCompleteDelay = 2f;

        [Header("Health")]
        [Tooltip("Duration of invulnerability after taking damage")]
        public float InvulnerabilityDuration = 1.5f;
        [Tooltip("How often the player's mesh renderers toggle on/off while invulnerable")]
        public float InvulnerabilityBlinkInterval = 0.1f;
        [Tooltip("Delay after death (ragdoll) before the defeat window is shown")]
        public float DefeatDelay = 2f;

        [Header("Movement Tutorial")]
        [Tooltip("Seconds the player must hold a movement key for the movement tutorial to complete")]
        public float MovementTutorialHoldDuration = 2f;
        public float MovementTutorialFadeOutDuration = 0.5f;

        [Header("Jump Tutorial")]
        [Tooltip("Number of jumps required for the jump tutorial to complete")]
        public int JumpTutorialRequiredJumpCount = 3;
        [Tooltip("Duration of the fill animation played on each jump")]
        public float JumpTutorialFillDuration = 0.3f;
        public float JumpTutorialFadeOutDuration = 0.5f;

        [Header("Pedestrian Tutorial")]
        [Tooltip("Number of pedestrians that must be hit for the pedestrian tutorial to complete")]
        public int PedestrianTutorialRequiredCount = 3;
        [Tooltip("Duration of the fill animation played on each pedestrian hit")]
        public float PedestrianTutorialFillDuration = 0.3f;
        public float PedestrianTutorialFadeOutDuration = 0.5f;
    }
}
