using System;

namespace CALLEMEX.MastaAPIUtility
{
    /// <summary>
    /// Progress of a long calculation: a task counts its steps, carries a status line and can be
    /// split into sub-tasks. A sub-task reports aborting when any task above it does.
    /// </summary>
    public class TaskProgress : IDisposable
    {
        private readonly TaskProgress parent;

        private readonly bool canAbort;

        private bool aborting;

        private TaskProgress(TaskProgress parent, string title, long numberOfSteps, bool canAbort)
        {
            this.parent = parent;
            this.canAbort = canAbort;
            Title = title;
            NumberOfSteps = numberOfSteps;
        }

        public static TaskProgress NullTaskProgress => new TaskProgress(null, string.Empty, 0, false);

        public string Title { get; }

        public string Status { get; private set; }

        public long NumberOfSteps { get; }

        public long Progress { get; private set; }

        public bool IsAborting
        {
            get => (canAbort && aborting) || (parent != null && parent.IsAborting);
            set => aborting = value;
        }

        public TaskProgress CreateNewTask(string title, long numberOfSteps = 0, bool canAbort = false, bool indeterminate = false, bool silent = false)
        {
            return new TaskProgress(this, title, numberOfSteps, canAbort);
        }

        public void IncrementProgress(long steps = 1)
        {
            Progress = Math.Min(NumberOfSteps, Progress + steps);
        }

        // The number of steps done so far, at most the task's steps.
        public void SetCurrentCompletion(long steps)
        {
            Progress = Math.Min(NumberOfSteps, steps);
        }

        public void UpdateStatus(string status)
        {
            Status = status;
        }

        public void UpdateStatusWithIncrement(string status)
        {
            UpdateStatus(status);
            IncrementProgress();
        }

        /// <summary>
        /// Runs the next stage of the task under the given status and counts it as one step; once
        /// the task is aborting the remaining stages are skipped.
        /// </summary>
        public TaskProgress ContinueWith(string status, Action<TaskProgress> stage)
        {
            if (!IsAborting)
            {
                UpdateStatus(status);
                stage(this);
                IncrementProgress();
            }
            return this;
        }

        public TaskProgress ContinueWith(string status, Action stage) => ContinueWith(status, _ => stage());

        public void Complete()
        {
            Progress = NumberOfSteps;
        }

        public void Dispose()
        {
            Complete();
        }
    }
}
