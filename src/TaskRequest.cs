using System;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A command that runs a task, which reports its progress under ProgressReportTitle and may be
    /// stopped by the user.
    /// </summary>
    public class TaskRequest : FOV
    {
        public TaskRequest(string label, Action<TaskProgress> task)
            : this(label, task, new TaskRequest[1])
        {
        }

        // The action needs the request itself, which exists only once the base is made.
        private TaskRequest(string label, Action<TaskProgress> task, TaskRequest[] self)
            : base(() => Run(self[0], task), label)
        {
            self[0] = this;
        }

        // True when the task is the point of the command, so the user waits for it to finish.
        public bool TaskCentric { get; set; }

        public string ProgressReportTitle { get; set; }

        private static void Run(TaskRequest request, Action<TaskProgress> task)
        {
            using (TaskProgress progress = TaskProgress.NullTaskProgress.CreateNewTask(request.ProgressReportTitle ?? request.Label, 0, true))
            {
                task(progress);
            }
        }
    }
}
