using System;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    // Runs a task under a progress report of its own, shown by the program's main window.
    public static class ProgressTreeWindow
    {
        public static void StartOnMainWindow(string title, Action<TaskProgress> task, bool canAbort = true, bool indeterminate = false)
        {
            using (TaskProgress progress = TaskProgress.NullTaskProgress.CreateNewTask(title, 0, canAbort, indeterminate))
                task(progress);
        }
    }
}
