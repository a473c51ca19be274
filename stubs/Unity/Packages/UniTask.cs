// Stand-in for UniTask (Cysharp.Threading.Tasks): awaitable tasks whose continuations resume on the player loop; Delay counts player time.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>Completes a UniTask&lt;T&gt; by hand, e.g. when a web request finishes.</summary>
    public class UniTaskCompletionSource<T>
    {
        readonly object gate = new object();
        bool done;
        T result;
        Action continuation;

        public UniTask<T> Task => new UniTask<T>(this);

        public bool TrySetResult(T value)
        {
            Action waiting;
            lock (gate)
            {
                if (done) return false;
                done = true;
                result = value;
                waiting = continuation;
                continuation = null;
            }
            // The waiting continuation is posted to run on a later player-loop pass, unlike
            // UniTask's own completion source, which invokes it at once inside TrySetResult.
            if (waiting != null) PlayerLoop.Post(waiting);
            return true;
        }

        internal bool IsDone
        {
            get { lock (gate) return done; }
        }

        internal T GetResult() => result;

        internal void OnCompleted(Action next)
        {
            lock (gate)
            {
                if (!done)
                {
                    continuation += next;
                    return;
                }
            }
            // An await that starts after completion is also posted rather than run straight away,
            // as UniTask does.
            PlayerLoop.Post(next);
        }
    }

    public readonly struct UniTask
    {
        readonly UniTaskCompletionSource<bool> source;

        UniTask(UniTaskCompletionSource<bool> source)
        {
            this.source = source;
        }

        /// <summary>Completes after the given player time (scaled, as Time.deltaTime) has passed.</summary>
        public static UniTask Delay(int millisecondsDelay)
        {
            var source = new UniTaskCompletionSource<bool>();
            float left = millisecondsDelay / 1000f;
            Action tick = null;
            tick = () =>
            {
                left -= Time.deltaTime;
                if (left > 0f) return;
                PlayerLoop.OnFrame -= tick;
                source.TrySetResult(true);
            };
            PlayerLoop.OnFrame += tick;
            return new UniTask(source);
        }

        public Awaiter GetAwaiter() => new Awaiter(source);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTaskCompletionSource<bool> source;

            internal Awaiter(UniTaskCompletionSource<bool> source)
            {
                this.source = source;
            }

            public bool IsCompleted => source == null || source.IsDone;

            public void GetResult() => source?.GetResult();

            public void OnCompleted(Action continuation) => source.OnCompleted(continuation);

            public void UnsafeOnCompleted(Action continuation) => source.OnCompleted(continuation);
        }
    }

    public readonly struct UniTask<T>
    {
        readonly UniTaskCompletionSource<T> source;

        internal UniTask(UniTaskCompletionSource<T> source)
        {
            this.source = source;
        }

        public Awaiter GetAwaiter() => new Awaiter(source);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTaskCompletionSource<T> source;

            internal Awaiter(UniTaskCompletionSource<T> source)
            {
                this.source = source;
            }

            public bool IsCompleted => source == null || source.IsDone;

            public T GetResult() => source == null ? default : source.GetResult();

            public void OnCompleted(Action continuation) => source.OnCompleted(continuation);

            public void UnsafeOnCompleted(Action continuation) => source.OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
    }

    // Boxes an async method's state machine once, so every resumption continues the same one.
    sealed class StateMachineBox<TStateMachine> where TStateMachine : IAsyncStateMachine
    {
        TStateMachine stateMachine;

        void Run() => stateMachine.MoveNext();

        internal static Action Get(ref Action runner, ref TStateMachine stateMachine)
        {
            if (runner == null)
            {
                var box = new StateMachineBox<TStateMachine>();
                // Set before the copy, so the boxed machine's builder already holds it.
                runner = box.Run;
                box.stateMachine = stateMachine;
            }
            return runner;
        }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        Action runner;

        public static AsyncUniTaskVoidMethodBuilder Create() => default;

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
        }

        // Nobody awaits a UniTaskVoid: its exception is thrown again on the player loop, which logs and keeps it.
        public void SetException(Exception exception) => PlayerLoop.Post(() => ExceptionDispatchInfo.Throw(exception));

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(StateMachineBox<TStateMachine>.Get(ref runner, ref stateMachine));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(StateMachineBox<TStateMachine>.Get(ref runner, ref stateMachine));
    }
}
