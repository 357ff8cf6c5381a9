/*
 * Declares Task as a parameterless void delegate in the global namespace, which is separate from
 * System.Threading.Tasks.Task.
 */
using System.Runtime.CompilerServices;

public delegate void Task();
