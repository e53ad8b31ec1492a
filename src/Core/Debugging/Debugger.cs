/*
 * Reads and saves the on/off flag for the ImGui debug display under BucketCore.IMGUI_DEBUG; it is
 * off by default.
 */
using Core.Utils;

namespace Core.Debugging
{
    public static class Debugger
    {
        public static bool IsImGuiDebugTurnedOn()
        {
            return SaveDataManager.GetBool(BucketCore.IMGUI_DEBUG);
        }

        public static void TurnOnImGuiDebug(bool on)
        {
            SaveDataManager.SetBool(BucketCore.IMGUI_DEBUG, on);
        }
    }
}
