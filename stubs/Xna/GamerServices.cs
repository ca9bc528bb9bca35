// A stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices): no console
// services. Guide is the billing stand-in: it always answers trial, unless a test sets
// SimulateTrialMode to false, and the marketplace sells nothing. A local profile, not signed in to
// Live, is signed in on each pad. The storage device selector completes at once.
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static bool IsVisible { get { return false; } }

        public static void ShowMarketplace(PlayerIndex player) { }

        /// <summary>
        /// Completes at once, with the one storage device when it is connected in this frame.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return new SelectorResult(Headless.StorageConnected ? new StorageDevice() : null, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((SelectorResult)result).Device;
        }

        class SelectorResult : IAsyncResult
        {
            internal SelectorResult(StorageDevice device, object state) { Device = device; AsyncState = state; }

            internal StorageDevice Device { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class SignedInEventArgs : EventArgs { }

    public class SignedOutEventArgs : EventArgs { }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer() { }

        public bool IsSignedInToLive { get { return false; } }

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = { new SignedInGamer(), new SignedInGamer(), new SignedInGamer(), new SignedInGamer() };

        public SignedInGamer this[PlayerIndex index]
        {
            get { return index >= PlayerIndex.One && index <= PlayerIndex.Four ? gamers[(int)index] : null; }
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }
}
