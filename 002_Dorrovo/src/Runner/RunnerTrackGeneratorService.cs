/*
 * Builds the runner track from a parsed level CSV one row at a time, keeping tiles spawned ahead
 * of the player and destroying them behind. InitializeAsync loads every prefab the rows name plus
 * a default floor tile, computes where the level-complete object sits, and pre-spawns up to the
 * look-ahead distance. Tick then spawns further, applies queued camera and lane changes as the
 * player reaches each tile's start, and culls old tiles and objects. SetPlayer can be called
 * before or after initialization, because patrol effects spawned earlier wait for it. Clear resets
 * all state for the next level.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using UnityEngine;
using Zenject;

namespace Dorrovo.Runner
{
    public sealed class RunnerTrackGeneratorService
    {
        private readonly AssetProvider _assetProvider;
        private readonly RunnerSettings _settings;
        private readonly IInstantiator _instantiator;

        /// <summary>
        /// Loaded prefabs keyed by address. An address whose load failed is absent, and spawning
        /// and the level-complete lookup treat it as missing.
        /// </summary>
        private readonly Dictionary<string, GameObject> _prefabs = new();
        /// <summary>
        /// Tiles in spawn order, each with the Z where it ends. Because Z only grows, culling can
        /// stop at the first tile that is still in range.
        /// </summary>
        private readonly Queue<(GameObject Tile, float End)> _activeTiles = new();
        /// <summary>
        /// Row objects and detached obstacles. These are culled one by one by their own Z rather
        /// than together with their tile.
        /// </summary>
        private readonly List<GameObject> _activeObjects = new();
        /// <summary>
        /// One entry per spawned tile, consumed when the player reaches that tile's start Z. The
        /// lane queue works the same way.
        /// </summary>
        private readonly Queue<(float StartZ, float CameraTargetX)> _cameraQueue = new();
        private readonly Queue<(float StartZ, int MinLane, int MaxLane)> _laneQueue = new();

        private List<RunnerLevelRow> _rows;
        private Transform _root;
        private RunnerPlayerController _player;
        private GameObject _defaultFloorTilePrefab;
        /// <summary>
        /// Patrol effects spawned before a player was set. SetPlayer wires them up and empties the
        /// list.
        /// </summary>
        private readonly List<RunnerObstaclePatrolEffect> _pendingPatrolEffects = new();
        /// <summary>
        /// The Z where the next tile begins. SkipRow sets it to float.MaxValue to stop the
        /// look-ahead loops.
        /// </summary>
        private float _nextSpawnZ;
        /// <summary>
        /// Index of the next real CSV row. It stops advancing once the rows are used up, and later
        /// spawns repeat the last row.
        /// </summary>
        private int _nextRowIndex;

        /// <summary>
        /// Stays float.MaxValue until the last real row is spawned or skipped. After that it holds
        /// the Z where the real rows end.
        /// </summary>
        public float FinishZ { get; private set; } = float.MaxValue;
        /// <summary>
        /// The Z of the first level-complete object, or the summed row length when there is none.
        /// </summary>
        public float LevelCompleteZ { get; private set; } = float.MaxValue;

        public RunnerTrackGeneratorService(
            AssetProvider assetProvider,
            RunnerSettings settings,
            IInstantiator instantiator)
        {
            _assetProvider = assetProvider;
            _settings = settings;
            _instantiator = instantiator;
        }

        /// <summary>
        /// Stays false until spawning or skipping the last real row sets FinishZ.
        /// </summary>
        public bool IsFinishReached(float playerZ) => playerZ >= FinishZ;

        /// <summary>
        /// Patrol effects queued before a player existed are wired here, and the queue is then
        /// emptied.
        /// </summary>
        public void SetPlayer(RunnerPlayerController player)
        {
            _player = player;
            foreach (RunnerObstaclePatrolEffect effect in _pendingPatrolEffects)
                effect.SetupPlayer(player);
            _pendingPatrolEffects.Clear();
        }

        public void ForceCompleteGeneration()
        {
            // Each SpawnNext either spawns or skips one real row, and either way the index
            // advances. Once the last row is used FinishZ is set, which ends the loop.
            while (FinishZ == float.MaxValue)
                SpawnNext();
        }

        public async UniTask<RunnerSpawnState> InitializeAsync(TextAsset levelCsv, Transform root)
        {
            _root = root;
            _rows = RunnerLevelParser.Parse(levelCsv);

            // Object prefab ids are collected separately so that only they get the RunnerSpawnRoot
            // check. An id that is also used as a floor tile is still checked.
            HashSet<string> objectAddresses = new HashSet<string>();
            HashSet<string> allAddresses = new HashSet<string>();
            foreach (RunnerLevelRow row in _rows)
            {
                allAddresses.Add(row.FloorTile);
                foreach (RunnerTileObjectData obj in row.Objects)
                {
                    allAddresses.Add(obj.PrefabId);
                    objectAddresses.Add(obj.PrefabId);
                }
            }

            // All row prefabs and the default floor tile load concurrently. Failures are logged
            // inside the loaders and do not fail the wait.
            await UniTask.WhenAll(
                UniTask.WhenAll(allAddresses.Select(address =>
                    LoadPrefabAsync(address, objectAddresses.Contains(address)))),
                LoadDefaultFloorTileAsync());

            // Computed after loading, because it needs tile lengths and object components from the
            // loaded prefabs.
            LevelCompleteZ = ComputeLevelCompleteZ();

            RunnerSpawnState spawnState = default;
            // If the first row's prefab did not load or has no RunnerTile, the returned state
            // keeps its default zeros.
            if (_rows.Count > 0 && _prefabs.TryGetValue(_rows[0].FloorTile, out GameObject firstPrefab))
            {
                RunnerTile firstTile = firstPrefab.GetComponent<RunnerTile>();
                if (firstTile != null)
                {
                    // The start is the middle of the first tile, so a length of 20 gives StartZ
                    // 10. For lanes, a shift of 1 with 3 lanes gives lanes 1 to 3.
                    spawnState.StartZ = firstTile.TileLength * 0.5f;
                    spawnState.MinLane = _rows[0].FloorTileShift;
                    spawnState.MaxLane = _rows[0].FloorTileShift + firstTile.LaneCount - 1;
                }
            }

            _nextSpawnZ = 0f;
            // Pre-spawns until the track reaches the look-ahead beyond the start. For example,
            // StartZ 10 with a look-ahead of 50 fills the track to at least Z 60.
            while (_nextSpawnZ < spawnState.StartZ + _settings.LookAheadDistance)
                SpawnNext();

            return spawnState;
        }

        private async UniTask LoadPrefabAsync(string address, bool isObjectAddress)
        {
            IAsyncAsset<GameObject> result =
                await _assetProvider.LoadAsyncAsset<GameObject>(address);
            if (!result.TryGet(out GameObject prefab))
            {
                Debug.LogError($"[RunnerTrackGeneratorService] Failed to load: {address}");
                return;
            }

            _prefabs[address] = prefab;

            // Validation only logs, and the prefab is kept either way.
            if (isObjectAddress)
                ValidateSpawnRoot(prefab, address);
        }

        private async UniTask LoadDefaultFloorTileAsync()
        {
            IAsyncAsset<GameObject> result =
                await _assetProvider.LoadAsyncAsset<GameObject>(_settings.DefaultFloorTile);
            if (!result.TryGet(out GameObject prefab))
            {
                Debug.LogError($"[RunnerTrackGeneratorService] Failed to load default floor tile: {_settings.DefaultFloorTile.RuntimeKey}");
                return;
            }

            _defaultFloorTilePrefab = prefab;
        }

        public void Tick(RunnerPlayerController player, RunnerCameraTarget cameraTarget)
        {
            float playerZ = player.transform.position.z;

            // Keeps tiles spawned at least LookAheadDistance past the player. After the last row
            // this repeats that row indefinitely.
            while (_nextSpawnZ < playerZ + _settings.LookAheadDistance)
                SpawnNext();

            // A while loop rather than an if, so several entries are applied in order when the
            // player passes multiple tile starts in one frame, as the Complete Level cheat does.
            while (_cameraQueue.Count > 0 && playerZ >= _cameraQueue.Peek().StartZ)
            {
                float targetX = _cameraQueue.Dequeue().CameraTargetX;
                cameraTarget.SetTargetX(targetX);
            }

            while (_laneQueue.Count > 0 && playerZ >= _laneQueue.Peek().StartZ)
            {
                var (_, minLane, maxLane) = _laneQueue.Dequeue();
                player.SetLaneBounds(minLane, maxLane);
            }

            // A tile is removed only once its end is more than LookBehindDistance behind the
            // player. The queue is ordered by Z, so the first tile still in range stops the loop.
            while (_activeTiles.Count > 0 && _activeTiles.Peek().End < playerZ - _settings.LookBehindDistance)
                Object.Destroy(_activeTiles.Dequeue().Tile);

            // Iterates backward so that RemoveAt does not skip the next entry.
            for (int i = _activeObjects.Count - 1; i >= 0; i--)
            {
                GameObject obj = _activeObjects[i];
                // Objects destroyed elsewhere compare equal to null under Unity's overloaded
                // equality, and are simply dropped from the list.
                if (obj == null)
                {
                    _activeObjects.RemoveAt(i);
                    continue;
                }

                if (obj.transform.position.z < playerZ - _settings.LookBehindDistance)
                {
                    // Obstacles flagged KeepUntilLevelEnd stay in the list and are checked again
                    // on every tick.
                    if (!obj.TryGetComponent(out RunnerObstacle obstacle) || !obstacle.KeepUntilLevelEnd)
                    {
                        Object.Destroy(obj);
                        _activeObjects.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns one tile at _nextSpawnZ; after the last row it keeps repeating that row so the
        /// track never runs out, unless that row has no tile to place.
        /// </summary>
        private void SpawnNext()
        {
            bool pastLastRow = _nextRowIndex >= _rows.Count;
            RunnerLevelRow row = pastLastRow ? _rows[^1] : _rows[_nextRowIndex];
            if (!_prefabs.TryGetValue(row.FloorTile, out GameObject tilePrefab))
            {
                if (_defaultFloorTilePrefab == null)
                {
                    Debug.LogError($"[RunnerTrackGeneratorService] Prefab not loaded: {row.FloorTile}");
                    SkipRow(pastLastRow);
                    return;
                }
                Debug.LogError($"[RunnerTrackGeneratorService] Prefab not loaded: {row.FloorTile} — falling back to default floor tile.");
                tilePrefab = _defaultFloorTilePrefab;
            }

            // A prefab without a RunnerTile has no size data. In that case the default tile's
            // RunnerTile supplies length and lanes, while this row's own prefab is still the one
            // instantiated. With neither, the row is skipped.
            RunnerTile tile = tilePrefab.GetComponent<RunnerTile>();
            if (tile == null)
            {
                Debug.LogError($"[RunnerTrackGeneratorService] Prefab '{row.FloorTile}' has no RunnerTile component — skipped.");
                tile = _defaultFloorTilePrefab != null ? _defaultFloorTilePrefab.GetComponent<RunnerTile>() : null;
                if (tile == null)
                {
                    SkipRow(pastLastRow);
                    return;
                }
            }
            float tileLength = tile.TileLength;
            // laneWidth is the width of the whole tile: 3 lanes of width 2 give 6. A shift of 1
            // offsets the tile to x 2.
            float laneWidth = tile.LaneCount * _settings.LaneWidth;
            float xOffset = row.FloorTileShift * _settings.LaneWidth;

            GameObject tileInstance = _instantiator.InstantiatePrefab(
                tilePrefab,
                new Vector3(xOffset, 0f, _nextSpawnZ),
                Quaternion.identity,
                _root);

            _activeTiles.Enqueue((tileInstance, _nextSpawnZ + tileLength));
            ExtractObstacles(tileInstance);

            foreach (RunnerTileObjectData obj in row.Objects)
            {
                if (!_prefabs.TryGetValue(obj.PrefabId, out GameObject objPrefab))
                {
                    Debug.LogError($"[RunnerTrackGeneratorService] Object prefab not loaded: {obj.PrefabId}");
                    continue;
                }

                // Object X and Y are fractions of the tile's width and length. On that tile, X 0.5
                // gives 2 + 3 = 5. On a 20-long tile spawned at Z 40, Y 0.25 gives 45.
                float localX = xOffset + obj.X * laneWidth;
                float localZ = _nextSpawnZ + obj.Y * tileLength;

                GameObject objInstance = _instantiator.InstantiatePrefab(
                    objPrefab,
                    new Vector3(localX, obj.Height, localZ),
                    Quaternion.identity,
                    _root);

                // Height becomes the object's y position, and Scale is applied as a uniform scale.
                objInstance.transform.localScale = Vector3.one * obj.Scale;

                // Objects carrying obstacles have those obstacles detached and tracked
                // individually, so the spawned object itself is not added for culling.
                if (objInstance.GetComponentsInChildren<RunnerObstacle>().Length > 0)
                    ExtractObstacles(objInstance);
                else
                    _activeObjects.Add(objInstance);
            }

            // The camera column is converted to world X without the tile shift. For example,
            // column 2 with a lane width of 2 gives 3.
            float cameraTargetX = (row.CameraColumn - 0.5f) * _settings.LaneWidth;
            _cameraQueue.Enqueue((_nextSpawnZ, cameraTargetX));

            int tileMinLane = row.FloorTileShift;
            int tileMaxLane = row.FloorTileShift + tile.LaneCount - 1;
            // Lane bounds come from the tile's own lanes, so a shift of 1 with 3 lanes gives 1 to
            // 3. The player receives them when it reaches this tile's start.
            _laneQueue.Enqueue((_nextSpawnZ, tileMinLane, tileMaxLane));

            _nextSpawnZ += tileLength;

            // Only advance spawn progress for real rows, not repeats
            if (!pastLastRow)
            {
                _nextRowIndex++;
                // FinishZ becomes the end of the last real tile, and repeated tiles spawn beyond
                // it.
                if (_nextRowIndex >= _rows.Count)
                    FinishZ = _nextSpawnZ;
            }
        }

        /// <summary>
        /// A row with no tile to place is passed over with length zero. Past the last row nothing
        /// can be placed any more, so spawning ends there.
        /// </summary>
        private void SkipRow(bool pastLastRow)
        {
            // Setting float.MaxValue ends the look-ahead loops in InitializeAsync and Tick.
            // Skipping the last real row still sets FinishZ, so ForceCompleteGeneration also ends.
            if (pastLastRow)
                _nextSpawnZ = float.MaxValue;
            else if (++_nextRowIndex >= _rows.Count)
                FinishZ = _nextSpawnZ;
        }

        /// <summary>
        /// Walks the rows summing tile lengths in the same order spawning lays them out. A missing
        /// prefab falls back to the default tile, and a row with no RunnerTile counts as length 0.
        /// It returns at the first object whose prefab holds a RunnerObstacleLevelCompleteEffect.
        /// Example: rows of length 20 with such an object at Y 0.5 in the second row give 20 + 10 =
        /// 30. Without such an object it returns the total length of all rows.
        /// </summary>
        private float ComputeLevelCompleteZ()
        {
            float z = 0f;

            foreach (RunnerLevelRow row in _rows)
            {
                if (!_prefabs.TryGetValue(row.FloorTile, out GameObject tilePrefab))
                    tilePrefab = _defaultFloorTilePrefab;

                RunnerTile tile = tilePrefab != null ? tilePrefab.GetComponent<RunnerTile>() : null;
                float tileLength = tile != null ? tile.TileLength : 0f;

                foreach (RunnerTileObjectData obj in row.Objects)
                {
                    if (_prefabs.TryGetValue(obj.PrefabId, out GameObject objPrefab) &&
                        objPrefab.GetComponentInChildren<RunnerObstacleLevelCompleteEffect>() != null)
                        return z + obj.Y * tileLength;
                }

                z += tileLength;
            }

            return z;
        }

        private static void ValidateSpawnRoot(GameObject root, string address)
        {
            // GetComponentsInChildren includes the root itself, which is why the loop below skips
            // the root when looking for misplaced children.
            if (root.GetComponent<RunnerSpawnRoot>() == null)
                Debug.LogError($"[RunnerTrackGeneratorService] '{address}': root '{root.name}' is missing RunnerSpawnRoot component.");

            foreach (RunnerSpawnRoot child in root.GetComponentsInChildren<RunnerSpawnRoot>())
                if (child.gameObject != root)
                    Debug.LogError($"[RunnerTrackGeneratorService] '{address}': child '{child.gameObject.name}' has RunnerSpawnRoot but should only be on the root.");
        }

        /// <summary>
        /// Reparents every RunnerObstacle under the track root while keeping its world position.
        /// This lets obstacles outlive a destroyed tile and be culled by their own Z. Because
        /// GetComponentsInChildren includes the root, an obstacle on the root is reparented as
        /// well.
        /// </summary>
        private void ExtractObstacles(GameObject root)
        {
            foreach (RunnerObstacle obstacle in root.GetComponentsInChildren<RunnerObstacle>())
            {
                obstacle.transform.SetParent(_root, true);
                _activeObjects.Add(obstacle.gameObject);

                if (obstacle.TryGetComponent(out RunnerObstaclePatrolEffect patrol))
                {
                    // Patrol effects need the player, so before SetPlayer they wait in the pending
                    // list.
                    if (_player != null)
                        patrol.SetupPlayer(_player);
                    else
                        _pendingPatrolEffects.Add(patrol);
                }
            }
        }

        /// <summary>
        /// Drops all references and restores FinishZ and LevelCompleteZ to float.MaxValue, so
        /// IsFinishReached stays false until a new level is initialized. It does not destroy
        /// spawned instances.
        /// </summary>
        public void Clear()
        {
            _activeTiles.Clear();
            _activeObjects.Clear();
            _cameraQueue.Clear();
            _laneQueue.Clear();
            _prefabs.Clear();
            _pendingPatrolEffects.Clear();
            _rows = null;
            _root = null;
            _player = null;
            _defaultFloorTilePrefab = null;
            _nextSpawnZ = 0f;
            _nextRowIndex = 0;
            FinishZ = float.MaxValue;
            LevelCompleteZ = float.MaxValue;
        }
    }
}
