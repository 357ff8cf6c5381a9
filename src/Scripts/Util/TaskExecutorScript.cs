/*
 * Runs work handed over from other threads on Unity's main thread: ScheduleTask adds a delegate to
 * a queue under a lock, and FixedUpdate runs at most one queued delegate per physics tick. Three
 * tasks queued between ticks therefore take at least three ticks to run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using golf;

public class TaskExecutorScript : Manager<TaskExecutorScript>
{
    private static TaskExecutorScript taskExecutorInstance;

    private Queue<Task> TaskQueue = new Queue<Task>();
    private System.Object _queueLock = new System.Object();

    public static TaskExecutorScript Instance
    {
        get
        {
            return taskExecutorInstance;
        }
    }

    public int QueueCount
    {
        get
        {
            return TaskQueue.Count;
        }
    }

    void Awake()
    {
        base.Awake();
        // Set after base.Awake, so Instance is null until this object has woken.
        taskExecutorInstance = this;
    }

    void FixedUpdate()
    {
        var monitor = _queueLock;

        // TryEnter skips this tick instead of blocking when a producer holds the lock; the task
        // itself then runs while the lock is held.
        if (Monitor.TryEnter(monitor))
        {
            try
            {
                if (TaskQueue.Count > 0)
                {
                    TaskQueue.Dequeue()();
                }
            }
            finally
            {
                Monitor.Exit(monitor);
            }
        }
    }

    public void ScheduleTask(Task newTask)
    {
        //LOCK and put on the queue to be treated in the next Queue execution (FixedUpdate)
        bool taken = false;
        var monitor = _queueLock;

        // Spins on TryEnter until the lock is free, so the calling thread keeps retrying rather
        // than sleeping.
        while (!taken)
        {
            if (Monitor.TryEnter(monitor))
            {
                try
                {
                    TaskQueue.Enqueue(newTask);
                }
                finally
                {
                    taken = true;
                    Monitor.Exit(monitor);
                }
            }
        }
    }

    /// <summary>
    /// Drops tasks still queued; it does not stop one already being run.
    /// </summary>
    public void ResetQueue()
    {
        bool taken = false;
        var monitor = _queueLock;

        while (!taken)
        {
            if (Monitor.TryEnter(monitor))
            {
                try
                {
                    if (TaskQueue.Count > 0)
                    {
                        TaskQueue.Clear();
                    }
                }
                finally
                {
                    taken = true;
                    Monitor.Exit(monitor);
                }
            }
        }
    }
}
