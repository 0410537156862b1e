/*
 * Queues step factories and runs them in order on one driver coroutine, waiting on each step as a
 * nested coroutine. Every state change calls Kick. Kick starts the driver only when a runner is
 * set, nothing is running, the runner is not paused and work is queued. Steps queued before
 * Activate wait for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// Runs queued steps one after another on a coroutine runner; while paused, the next step waits.
public class SequenceRunner
{
    readonly Queue<Func<IEnumerator>> queue = new Queue<Func<IEnumerator>>();
    IPangolinCoroutineRunner runner;
    bool paused, running;

    public void Activate(IPangolinCoroutineRunner runner)
    {
        this.runner = runner;
        Kick();
    }

    public void Pause(bool pause)
    {
        paused = pause;
        Kick();
    }

    public void QueueAppend(Func<IEnumerator> step)
    {
        queue.Enqueue(step);
        Kick();
    }

    public void QueueAppend<T>(Func<T, IEnumerator> step, T arg)
    {
        // The argument is captured now. The step's enumerator is created only when the step is
        // dequeued.
        QueueAppend(() => step(arg));
    }

    void Kick()
    {
        if (runner != null && runner.gameObject != null && !running && !paused && queue.Count > 0)
        {
            running = true;
            runner.StartProfiledCoroutine("SequenceRunner", Run());
        }
    }

    IEnumerator Run()
    {
        // A pause takes effect between steps; the current step runs to its end.
        while (!paused && queue.Count > 0)
        {
            yield return runner.StartProfiledCoroutine("SequenceStep", queue.Dequeue()());
        }
        running = false;
    }
}
