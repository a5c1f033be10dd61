/*
 * Stores a thread id passed to Initialize so callers can check whether they run on that thread.
 */
namespace Shared.Helper
{
    using System;

    public static class ThreadHelper
    {
        public static int MainThreadId { get; private set; }

        public static void Initialize(int mainThreadId)
        {
            MainThreadId = mainThreadId;
        }

        /// <summary>
        /// Until Initialize is called, this compares against the default value zero.
        /// </summary>
        public static bool IsOnMainThread => Environment.CurrentManagedThreadId == MainThreadId;
    }
}
