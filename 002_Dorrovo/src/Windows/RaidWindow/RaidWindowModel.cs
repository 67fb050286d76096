/*
 * Advances the raid each frame and exposes the selected interactable for the on-screen prompt.
 * OnUpdate moves the hero first, then passes its new position and facing to the interaction
 * service, and then passes the hero to the auto-teleport service. Setup links the owning window,
 * which Settings and CloseWindow read.
 */
using System;
using Dorrovo.Raids;
using Dorrovo.Raids.Interactables;
using UnityEngine;

namespace Dorrovo.Windows.RaidWindow
{
    public sealed class RaidWindowModel
    {
        private readonly RaidProvider _raidProvider;
        private readonly InteractionService _interactionService;
        private readonly AutoTeleportService _autoTeleportService;
        
        private RaidWindow _window;
        
        /// <summary>
        /// Reads through the window, so it throws if Setup has not been called.
        /// </summary>
        public RaidWindowSettings Settings => _window.Settings;

        public RaidWindowModel(RaidProvider raidProvider, InteractionService interactionService, AutoTeleportService autoTeleportService)
        {
            _raidProvider = raidProvider;
            _interactionService = interactionService;
            _autoTeleportService = autoTeleportService;
        }

        public void Setup(RaidWindow window)
        {
            _window = window;
        }

        public void OnUpdate()
        {
            // When there is no raid nothing is updated, so the window can exist before or after
            // the raid data.
            if (_raidProvider.TryGetRaid(out var raidData) == false)
            {
                return;
            }
            
            raidData.Hero.OnUpdate(Time.deltaTime);
            _interactionService.OnUpdate(raidData.Hero.GetPosition(), raidData.Hero.FacingDirection);
            _autoTeleportService.OnUpdate(raidData.Hero);
        }
        
        /// <summary>
        /// When nothing is selected, both outputs are null and false is returned, so callers must
        /// check the result before using the strings.
        /// </summary>
        public bool TryGetInteractionPrompt(out string displayName, out string actionDescription)
        {
            if (_interactionService.TryGetSelected(out var interactable))
            {
                displayName = interactable.DisplayName;
                actionDescription = interactable.ActionDescription;
                return true;
            }

            displayName = null;
            actionDescription = null;
            return false;
        }
        
        public void CloseWindow()
        {
            _window.StartClosing();
        }
        
        public void ShowUseItemWindow(Sprite itemSprite, string description, Action onUse, Action onDecline)
        {
            
        }
    }
}
