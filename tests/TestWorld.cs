using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test's machine: a temporary persistentDataPath that outlives each run of the program. Run
/// starts the program afresh, in its own load context, so the game and the engine start with the
/// statics a new process has.
/// </summary>
sealed class TestWorld : IDisposable
{
    static readonly string[] ProgramAssemblies = { "Game", "UnityEngine", "Example", "Tests" };

    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public TestWorld()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
    }

    sealed class ProgramContext : AssemblyLoadContext
    {
        public ProgramContext() : base(true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            if (Array.IndexOf(ProgramAssemblies, name.Name) < 0)
            {
                return null;
            }
            return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
        }
    }

    /// <summary>
    /// One run of the program. The body may capture strings and numbers only.
    /// </summary>
    public void Run(Action body)
    {
        ProgramContext context = new ProgramContext();
        try
        {
            Assembly tests = context.LoadFromAssemblyName(typeof(TestWorld).Assembly.GetName());
            context.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Debug").GetField("Echo").SetValue(null, false);
            MethodBase method = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
            object target = null;
            if (body.Target != null)
            {
                target = Activator.CreateInstance(method.DeclaringType, true);
                foreach (FieldInfo field in body.Target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    method.DeclaringType.GetField(field.Name).SetValue(target, field.GetValue(body.Target));
                }
            }
            method.Invoke(target, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        Directory.Delete(DataPath, true);
    }
}
