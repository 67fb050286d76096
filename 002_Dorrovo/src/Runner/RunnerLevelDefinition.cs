/*
 * Holds the serializable settings for one runner level: the CSV text asset, the starting health
 * and whether it resets, optional intro and outro dialog ids chosen from a dropdown, an optional
 * time limit, and music references for the intro, gameplay and outro. ToString gives a one-line
 * summary that names the CSV and lists only the settings that are in use.
 */
using System;
using System.Collections.Generic;
using Dorrovo.Dialog.Settings;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Dorrovo.Runner
{
    [Serializable]
    public sealed class RunnerLevelDefinition
    {
        public TextAsset LevelCsv;
        
        public int MaxHealth = 3;
        [Tooltip("On: health resets to MaxHealth when this level starts. Off: carries over whatever health the player left the previous level with.")]
        public bool ResetHealthOnStart = true;
        
        [Tooltip("Dialog id shown before gameplay starts; empty = no intro")]
        [ValueDropdown(nameof(DialogIds))]
        public string IntroDialogId;

        [Tooltip("On: intro dialog also shows when the level is restarted. Off: intro only shows on the first entry.")]
        public bool ShowIntroDialogOnRestart;
        
        [Tooltip("Dialog id shown after reaching the end of the level; empty = no outro")]
        [ValueDropdown(nameof(DialogIds))]
        public string OutroDialogId;

        [Tooltip("Optional time limit in seconds for the level; 0 or less = no limit")]
        public float TimeLimit;
        
        [Header("Music")]
        [Tooltip("Music played while the intro dialog is shown")]
        public AssetReferenceT<AudioClip> IntroMusicRef;
        [Tooltip("Music played during gameplay, once the intro dialog (if any) has finished")]
        public AssetReferenceT<AudioClip> GameplayMusicRef;
        [Tooltip("Music played while the outro dialog is shown")]
        public AssetReferenceT<AudioClip> OutroMusicRef;

        /// <summary>
        /// Supplies the entries for the ValueDropdown attributes on IntroDialogId and
        /// OutroDialogId.
        /// </summary>
        private List<string> DialogIds => OdinDialogIdProvider.DialogIds;

        public override string ToString()
        {
            // MaxHealth is always listed, and the other settings appear only when set; for
            // example, a CSV named Level1 with MaxHealth 3, reset on and a 60 second limit gives
            // "Level1 (MaxHealth=3 with Reset, TimeLimit=60)".
            var info = new List<string>
            {
                $"MaxHealth={MaxHealth}" + (ResetHealthOnStart ? " with Reset" : string.Empty)
            };

            if (!string.IsNullOrEmpty(IntroDialogId))
            {
                info.Add($"IntroDialogId=" + IntroDialogId);
            }

            if (!string.IsNullOrEmpty(OutroDialogId))
            {
                info.Add($"OutroDialogId=" + OutroDialogId);
            }
            
            // Follows the tooltip's rule: a limit of 0 or less means no limit, so it is left out
            // of the summary.
            if (TimeLimit > 0)
            {
                info.Add($"TimeLimit={TimeLimit}");
            }

            // When no CSV is assigned, "NO" is printed in place of the asset name.
            return $"{(LevelCsv != null ? LevelCsv.name : "NO")} ({string.Join(", ", info)})";
        }
    }
}
