/*
 * Defines the contract for an A/B testing provider. It raises OnEnterTest with a test, exposes the
 * active test as a nullable struct with a hasActiveTest flag, and takes a completion callback in
 * RequestTest.
 */
using Newtonsoft.Json.Linq;
using System;

namespace BrataRen.Framework.Services.ABTesting {

    public delegate bool TestEntryChecker();
    public delegate void TestEntryHandler(GABTest test);
    public delegate bool VariantValidationHandler(JObject variant);
    
    public interface IABTesting : IProvider {

        event TestEntryHandler OnEnterTest;

        Nullable<GABTest> activeTest { get; }

        bool hasActiveTest { get; }
        bool CanRequestTest();
        void RequestTest(Action completionCallback);
    }
}
