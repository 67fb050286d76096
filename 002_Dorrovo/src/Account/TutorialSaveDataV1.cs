/*
 * Saved completion flags for the movement, jump and pedestrian tutorials, all false by default.
 */
using System;

namespace Dorrovo.Account
{
    [Serializable]
    public sealed class TutorialSaveDataV1
    {
        public bool MovementTutorialCompleted;
        public bool JumpTutorialCompleted;
        public bool PedestrianTutorialCompleted;
    }
}
