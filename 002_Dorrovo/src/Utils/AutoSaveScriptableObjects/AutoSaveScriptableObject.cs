using Cysharp.Threading.Tasks;
using Sirenix.Serialization;
using Sirenix.OdinInspector;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace Dorrovo.Utils.AutoSaveScriptableObjects
{
    public abstract class AutoSaveScriptableObject : SerializedScriptableObject
    {
        public AutoSaveType AutoSaveType;
        
        protected virtual void OnValidate()
        {
#if UNITY_EDITOR
            if (Application.isPlaying)
            {
                return;
            }
            
            SaveAssetDatabaseService.SaveWithDelay(AutoSaveType);
#endif
        }

        [Button]
        public void FastSave()
        {
#if UNITY_EDITOR
            if (Application.isPlaying)
            {
                return;
            }
            
            SaveAssetDatabaseService.SaveWithDelay(AutoSaveType.Seconds5);
#endif
        }

        [Button]
        public void ValidateAndSave()
        {
#if UNITY_EDITOR
            if (Application.isPlaying)
            {
                return;
            }
			
            OnValidate();
#endif
        }

        protected void MarkPrefabDirty()
        {
#if UNITY_EDITOR
            EditorUtility.SetDirty(this);
#endif
        }
    }
}
