using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using Droid.Tests.Harness;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Views;
using Xunit;
using Xunit.Abstractions;

namespace Droid.Tests
{
    public class Scratch
    {
        static System.Collections.Generic.IEnumerable<T> Find<T>(View v) where T : View { if (v is T t) yield return t; if (v is ViewGroup g) for (int i = 0; i < g.ChildCount; i++) foreach (var c in Find<T>(g.GetChildAt(i))) yield return c; }
        private readonly ITestOutputHelper _out;
        public Scratch(ITestOutputHelper o) { _out = o; }

        [Fact]
        public async Task Walk()
        {
            AppDomain.CurrentDomain.FirstChanceException += (s, e) => { if (e.Exception is System.Net.Sockets.SocketException || e.Exception is OperationCanceledException) return; lock (_out) try { _out.WriteLine("FCE: " + e.Exception.GetType().Name + ": " + e.Exception.Message + "\n" + new System.Diagnostics.StackTrace(1, true).ToString().Split('\n').Take(12).Aggregate((a, b) => a + "\n" + b)); } catch { } };
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            await app.SignInAsync(DroidHarness.Email, DroidHarness.Password);
            var tabbed = await app.WaitFor<TabbedHomeView>();
            await DroidHarness.WaitUntil(() => AndroidHost.Screens.Any(x => x.StartsWith("TabbedHomeView")));
            await Task.Delay(1500);
            _out.WriteLine("screens: " + string.Join(", ", AndroidHost.Screens));
            _out.WriteLine("frags: " + string.Join(", ", tabbed.SupportFragmentManager.Fragments.Select(f => f.GetType().Name + (f.View == null ? "(noview)" : ""))));
            var home = tabbed.SupportFragmentManager.Fragments.OfType<HomeView>().Last(f => f.View != null);
            var list = home.View.FindViewById<ListView>(Resource.Id.feed_list);
            _out.WriteLine("feed rows: " + list.Adapter.Count);
            for (int i = 0; i < list.Adapter.Count; i++)
            {
                try { var v = list.Adapter.GetView(i, null, list); _out.WriteLine(i + ": " + ((MvvmCross.Binding.Droid.Views.MvxAdapter)list.Adapter).GetRawItem(i)?.GetType().Name + " -> " + v?.GetType().Name); }
                catch (Exception e) { _out.WriteLine(i + ": EX " + e); }
            }
            _out.WriteLine("urls: " + string.Join(", ", AndroidHost.Urls));
            var toolbar = tabbed.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.navigationmenu);
            toolbar.Menu.PerformIdentifierAction(Resource.Id.menuSearch, 0);
            await Task.Delay(300);
            var search = tabbed.SupportFragmentManager.Fragments.OfType<VELDAZA.Mobile.Droid.SearchView>().Last(f => f.View != null);
            var sv = search.View.FindViewById<Android.Widget.SearchView>(Resource.Id.search_input);
            sv.SetQuery("rescue", true);
            await Task.Delay(1500);
            var results = search.View.FindViewById<ListView>(Resource.Id.search_results);
            _out.WriteLine("search rows: " + results.Adapter.Count);
            for (int i = 0; i < results.Adapter.Count; i++)
            {
                try { var v = results.Adapter.GetView(i, null, results); _out.WriteLine(i + ": " + v?.GetType().Name); }
                catch (Exception e) { _out.WriteLine(i + ": EX " + e); }
            }
            if (results.Adapter.Count > 1) results.PerformItemClick(null, 1, 1);
            await DroidHarness.WaitUntil(() => AndroidHost.Screens.Any(x => x.StartsWith("TabbedHomeView")));
            await Task.Delay(1500);
            _out.WriteLine("screens: " + string.Join(", ", AndroidHost.Screens));
            foreach (var f in tabbed.SupportFragmentManager.Fragments.Where(f => f.View != null)) {
              foreach (var l in Find<ListView>(f.View)) { _out.WriteLine(f.GetType().Name + " list rows " + l.Adapter?.Count);
                for (int i = 0; i < l.Adapter.Count; i++) { try { var v = l.Adapter.GetView(i, null, l); _out.WriteLine("  " + i + ": " + ((MvvmCross.Binding.Droid.Views.MvxAdapter)l.Adapter).GetRawItem(i)?.GetType().Name + " -> " + v?.GetType().Name); } catch (Exception e) { _out.WriteLine(i + ": EX " + e); } } } }
            _out.WriteLine("toasts: " + string.Join(", ", AndroidHost.Toasts) + " dialogs: " + string.Join(", ", AndroidHost.Dialogs));
        }
    }
}
