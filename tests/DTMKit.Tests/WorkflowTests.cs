using System.Collections.Generic;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Sequencing;
using NUnit.Framework;

namespace DTMKit.Tests
{
    public class WorkflowTests
    {
        private class Flow : Workflow
        {
            public Flow() : base(new LocalizationManager()) { }

            protected override Workstep CreateRootWorkstep() => new Workstep(new LocalizationManager(), "Update", 1, this);

            public void Run() => Excecute();
        }

        private class Step : Workstep
        {
            private readonly List<string> mRun;

            public Step(Flow flow, string label, int id, List<string> run) : base(new LocalizationManager(), label, id, flow)
            {
                mRun = run;
                IsAsynchron = false;
            }

            protected override bool OnExecute()
            {
                mRun.Add(Label);
                return true;
            }
        }

        [Test]
        public void TheStepsOfAnInactiveFirstStepAreSkipped()
        {
            var run = new List<string>();
            var flow = new Flow();
            var backup = new Workstep(new LocalizationManager(), "Backup", 2, flow) { Active = false };
            flow.RootWorkstep.Add(backup);
            backup.Add(new Step(flow, "Read", 3, run));
            flow.RootWorkstep.Add(new Step(flow, "Write", 4, run));

            flow.Run();

            Assert.That(run, Is.EqualTo(new[] { "Write" }));
        }
    }
}
