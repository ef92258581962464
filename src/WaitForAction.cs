/*
 * Lets a coroutine yield until a Task completes, including by fault or cancellation; the Action
 * constructor runs its action on the thread pool.
 */
using System;
using UnityEngine;
using System.Threading.Tasks;

public class WaitForAction : CustomYieldInstruction
{
    public WaitForAction(Action action)
    {
        Task = Task.Run(action);
    }
    public WaitForAction(Task task)
    {
        this.Task = task;
    }
    public Task Task { get; }
    public override bool keepWaiting { get { return !Task.IsCompleted; } }
}
