namespace WELVIVIK
{
using System;
using System.Collections.Generic;

// Hands the SDK's Java listener calls over to the game one at a time, in the order they came:
// a call that arrives while another runs waits in the queue until that one has finished.
public static class OBSARIAToyMainThread {
	private static readonly Queue<Action> calls = new Queue<Action>();
	private static bool running;

	public static void Execute(Action<String> action, String arg) {
		Run(() => action(arg));
	}

	public static void Execute(Action<String, String> action, String arg1, String arg2) {
		Run(() => action(arg1, arg2));
	}

	private static void Run(Action call) {
		lock (calls) {
			calls.Enqueue(call);
			if (running) {
				return;
			}
			running = true;
		}
		try {
			while (true) {
				Action next;
				lock (calls) {
					if (calls.Count == 0) {
						running = false;
						return;
					}
					next = calls.Dequeue();
				}
				next();
			}
		} catch {
			lock (calls) {
				running = false;
			}
			throw;
		}
	}
}
}
