/*
 * Tests of the config program, run against the shared settings service in this process.
 * Applications are added through the SonicMapper application-profile class under fresh GUID ids
 * and then read and written through ApplicationInfo. A separate test follows how
 * CObservableSortedSet re-sorts items and raises CollectionChanged, and another checks that the
 * scanner reports a new application only once. Every test uses the one service instance and its
 * state file, so applications added by one test or by an earlier run stay visible to the others.
 */
using NahimicSettingsControlLib;
using NahimicSettingsWPFControls;
using NahimicTools.Helpers;
using PellaRen;
using PellaRen.Common;
using SonicMapperProfileCOMDllLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xunit;

namespace SonicRadar2.Tests
{
    public class ApplicationInfoTests
    {
        /// <summary>
        /// Both fields reach the same single service instance, so every ApplicationInfo made here
        /// reads and writes the same stores.
        /// </summary>
        internal static readonly INSControl Settings = NahimicSettingsControl.s_NahimicSettings;
        internal static readonly SonicMapperApplicationProfileCOM Profiles = new SonicMapperApplicationProfileCOMClass();

        internal static string AddApplication(string name)
        {
            // A new id on every call, because the service throws InvalidOperationException for an
            // id it already holds, and applications from earlier runs come back from the state
            // file.
            string id = Guid.NewGuid().ToString("B");
            Profiles.AddDemoApplication(name, name + ".exe", "Games", id);
            return id;
        }

        [Fact]
        public void ChangesReachANewReadingOnlyOnceSavedAndTheDefaultsStayApart()
        {
            string id = AddApplication("Saved Game");
            var info = new ApplicationInfo(Settings, id);
            var changed = new List<string>();
            info.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Each setter must raise PropertyChanged once, in call order. A new ApplicationInfo
            // read before Save must not yet see 7.5, so the values written only reach the service
            // through Save.
            info.SonicMapperTransparency = 7.5f;
            info.SonicMapperPosition = new SMPosition { XRatio = 0.25f, YRatio = 0.75f };
            info.Enhancer = EnhancerType.kEnhancerType_Fire;
            // The highest byte of this value is set, so it does not fit a signed int; the saved
            // reading must still give back the exact unsigned value.
            info.ShortKeyToggleDisplay = 0xA2A05152;
            Assert.Equal(new[] { "SonicMapperTransparency", "SonicMapperPosition", "Enhancer", "ShortKeyToggleDisplay" }, changed);
            Assert.NotEqual(7.5f, new ApplicationInfo(Settings, id).SonicMapperTransparency);
            info.Save();

            var saved = new ApplicationInfo(Settings, id);
            Assert.Equal("Saved Game", saved.ToString());
            Assert.Equal(Path.Combine("Games", "Saved Game.exe"), saved.FullPath);
            Assert.Equal(7.5f, saved.SonicMapperTransparency);
            Assert.Equal(0.25f, saved.SonicMapperPosition.XRatio);
            Assert.Equal(0.75f, saved.SonicMapperPosition.YRatio);
            Assert.Equal(EnhancerType.kEnhancerType_Fire, saved.Enhancer);
            Assert.Equal(0xA2A05152u, saved.ShortKeyToggleDisplay);

            // An application that was never written must read the same values as the default
            // application, and the value saved above must not leak into the defaults.
            var untouched = new ApplicationInfo(Settings, AddApplication("Untouched Game"));
            var defaults = new ApplicationInfo(Settings);
            Assert.Equal(untouched.SonicMapperTransparency, defaults.SonicMapperTransparency);
            Assert.Equal(untouched.Enhancer, defaults.Enhancer);
            Assert.Equal(untouched.ShortKeyToggleDisplay, defaults.ShortKeyToggleDisplay);
            Assert.NotEqual(saved.SonicMapperTransparency, defaults.SonicMapperTransparency);
        }

        [Fact]
        public void ApplicationListIsSortedByNameAndKnowsAnApplicationByItsId()
        {
            var list = new CObservableSortedSet<ApplicationInfo>();
            string zetaId = AddApplication("Zeta");
            // zetaId is added twice but must appear once, and a fresh ApplicationInfo with the
            // same id must match it, so the set matches entries by id rather than by reference.
            // The expected order puts "alpha" before "Mid", which ordinal comparison, with
            // capitals first, would not give.
            foreach (string id in new[] { zetaId, AddApplication("alpha"), AddApplication("Mid"), zetaId })
            {
                list.Add(new ApplicationInfo(Settings, id));
            }

            Assert.Equal(new[] { "alpha", "Mid", "Zeta" }, list.Select(a => a.ToString()));
            Assert.Contains(new ApplicationInfo(Settings, zetaId), list);
            Assert.True(list.Remove(new ApplicationInfo(Settings, zetaId)));
            Assert.Equal(new[] { "alpha", "Mid" }, list.Select(a => a.ToString()));
        }
    }

    public class CObservableSortedSetTests
    {
        /// <summary>
        /// Items compare by Rank alone, and MoveTo raises PropertyChanged so that the set can see
        /// the change.
        /// </summary>
        class Item : INotifyPropertyChanged, IComparable
        {
            public int Rank;
            public event PropertyChangedEventHandler PropertyChanged;

            public void MoveTo(int rank)
            {
                Rank = rank;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Rank"));
            }

            public int CompareTo(object obj)
            {
                return Rank.CompareTo(((Item)obj).Rank);
            }
        }

        [Fact]
        public void ItemIsResortedWhenItChangesAndNoLongerFollowedOnceRemoved()
        {
            var first = new Item { Rank = 1 };
            var second = new Item { Rank = 2 };
            var set = new CObservableSortedSet<Item> { second, first };
            int resets = 0;
            set.CollectionChanged += (sender, e) => ++resets;

            // Moving first from 1 to 3 re-sorts it after second, with one CollectionChanged (count
            // 1). Remove raises one more (count 2), and first's later move raises none. Clear
            // raises the third, and second's move after that raises none.
            first.MoveTo(3);
            Assert.Equal(new[] { second, first }, set);
            Assert.Equal(1, resets);

            set.Remove(first);
            first.MoveTo(0);
            Assert.Equal(new[] { second }, set);
            Assert.Equal(2, resets);

            set.Clear();
            second.MoveTo(5);
            Assert.Empty(set);
            Assert.Equal(3, resets);
        }
    }

    public class ApplicationScannnerTests
    {
        [Fact]
        public void AnApplicationIsReportedAsNewOnlyOnce()
        {
            // The first scan takes in every application already present, so the next scan reports
            // only "Fresh Game" and the one after that reports nothing.
            NSControlStore._nsCtrl = ApplicationInfoTests.Settings;
            ApplicationScannner.Scan(ApplicationInfoTests.Profiles, IntPtr.Zero);

            ApplicationInfoTests.AddApplication("Fresh Game");
            Assert.Equal(new[] { "Fresh Game" }, ApplicationScannner.Scan(ApplicationInfoTests.Profiles, IntPtr.Zero));
            Assert.Empty(ApplicationScannner.Scan(ApplicationInfoTests.Profiles, IntPtr.Zero));
        }
    }
}
