/*
 * Runs a labelled action that takes task progress, as a JOV operation.
 */
using System;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    public class BackgroundOperation : JOV
    {
        /// <summary>
        /// When the token is not a TaskProgress, TaskProgress.NullTaskProgress is passed in its
        /// place.
        /// </summary>
        public BackgroundOperation(Action<TaskProgress> action)
            : base(token => action(token as TaskProgress ?? TaskProgress.NullTaskProgress))
        {
        }

        public BackgroundOperation(string label, Action<TaskProgress> action) : this(action)
        {
            Name = label;
        }

        public string Name { get; }

        public string DescriptionOverride
        {
            get => DLQG;
            set => DLQG = value;
        }
    }
}
