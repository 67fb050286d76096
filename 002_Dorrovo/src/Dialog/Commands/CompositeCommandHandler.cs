/*
 * Passes a dialog command to the first handler in its list that claims it. When several handlers
 * match, list order decides which one runs.
 */
using System.Collections.Generic;
using Dorrovo.Dialog.Conditions;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Dorrovo.Dialog.Commands
{
    public sealed class CompositeCommandHandler : ICommandHandler
    {
        private readonly List<ICommandHandler> _handlers;

        public CompositeCommandHandler(List<ICommandHandler> handlers)
        {
            // Keeps the caller's list rather than a copy, so later changes to that list affect
            // dispatch.
            _handlers = handlers;
        }

        public bool CanHandle(string command)
        {
            foreach (ICommandHandler handler in _handlers)
            {
                if (handler.CanHandle(command))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Asks each handler again instead of relying on an earlier CanHandle call. A command no
        /// handler claims is logged as a warning and completes without an error.
        /// </summary>
        public async UniTask ExecuteAsync(string command, IWorldContext context)
        {
            foreach (ICommandHandler handler in _handlers)
            {
                if (handler.CanHandle(command))
                {
                    await handler.ExecuteAsync(command, context);
                    return;
                }
            }

            Debug.LogWarning($"[Dialog] No handler found for command '{command}'");
        }
    }
}
