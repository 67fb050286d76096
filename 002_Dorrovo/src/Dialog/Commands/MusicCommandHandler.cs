/*
 * Handles dialog commands of the form Music:musicId by asking the audio service to play that
 * music. It completes at once.
 */
using System;
using Dorrovo.Audio;
using Dorrovo.Dialog.Conditions;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Dorrovo.Dialog.Commands
{
    public sealed class MusicCommandHandler : ICommandHandler
    {
        private const string PREFIX = "Music:";

        private readonly AudioService _audioService;

        public MusicCommandHandler(AudioService audioService)
        {
            _audioService = audioService;
        }

        public bool CanHandle(string command)
        {
            return command.StartsWith(PREFIX, StringComparison.OrdinalIgnoreCase);
        }

        public UniTask ExecuteAsync(string command, IWorldContext context)
        {
            // "Music:theme" gives "theme". A bare "Music:" gives an empty id and only logs a
            // warning. The id is not trimmed, so "Music: theme" passes " theme".
            string musicId = command.Substring(PREFIX.Length);

            if (string.IsNullOrEmpty(musicId))
            {
                Debug.LogWarning($"[Dialog] Music: invalid format '{command}'");
            }
            else
            {
                _audioService.PlayMusic(musicId);
            }

            return UniTask.CompletedTask;
        }
    }
}
