using System;
using System.Linq;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using Ixmetia.ProtocolContract;
using NUnit.Framework;

namespace DTMLib.Tests
{
    public class HighLevelCommandFactoryTests
    {
        [Test]
        public void EveryCreatorIsFoundByTheCommandTypeItBuilds()
        {
            // The factory picks a creator by its HighLevelCommandFactoryInfo attribute and casts it
            // to HighLevelCommandCreatorBase<TCommand>, so the two types must agree.
            var creators = typeof(HighLevelCommandCreatorBase<>).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && t.BaseType != null && t.BaseType.IsGenericType
                            && t.BaseType.GetGenericTypeDefinition() == typeof(HighLevelCommandCreatorBase<>))
                .ToList();

            Assert.That(creators, Is.Not.Empty);
            foreach (var creator in creators)
            {
                var info = (HighLevelCommandFactoryInfoAttribute)Attribute.GetCustomAttribute(creator, typeof(HighLevelCommandFactoryInfoAttribute));
                Assert.That(info, Is.Not.Null, creator.Name);
                Assert.That(info.HighLevelCommandType, Is.EqualTo(creator.BaseType.GetGenericArguments()[0]), creator.Name);
            }
        }

        [Test]
        public void TheAttributeTakesOnlyCommandTypes()
        {
            var info = new HighLevelCommandFactoryInfoAttribute { HighLevelCommandType = typeof(ReadLiveData) };
            Assert.That(info.HighLevelCommandType, Is.EqualTo(typeof(ReadLiveData)));
            Assert.That(() => info.HighLevelCommandType = typeof(string), Throws.ArgumentException);
            Assert.That(() => info.HighLevelCommandType = typeof(Command), Throws.ArgumentException);
        }
    }
}
