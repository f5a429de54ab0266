using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the player's Main scene on a fresh save folder and runs player commands; what they
    /// print (log lines, sounds, prints) is returned for the assertions.
    /// </summary>
    public abstract class PlayerSession : IDisposable
    {
        protected readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();

        protected PlayerSession()
        {
            Commands.Out = output;
            Commands.Start(data);
        }

        /// <summary>
        /// Runs the command lines and returns what they printed; no exception or command error may be printed.
        /// </summary>
        protected string Run(params string[] lines)
        {
            output.GetStringBuilder().Clear();
            foreach (string line in lines)
            {
                Commands.Run(line);
            }
            string printed = output.ToString();
            Assert.DoesNotContain("Exception: ", printed);
            Assert.DoesNotContain("[error]", printed);
            return printed;
        }

        /// <summary>
        /// Quits and starts the player again on the same saves.
        /// </summary>
        protected void Restart()
        {
            Commands.Run("quit");
            Commands.Start(data);
        }

        public void Dispose()
        {
            Host.Reset();
            Commands.Out = Console.Out;
            Directory.Delete(data, true);
        }
    }
}
