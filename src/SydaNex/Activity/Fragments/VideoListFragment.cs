/*
 * Lists cameras in a vertical RecyclerView by following BaseFragment's load order.
 * LoadSuncElements finds the list and gives it a linear layout manager. LoadAsyncElements fetches
 * a Config on a worker thread. SetDatasAfterLoad, back on the UI thread, maps each camera config
 * entry to a CameraModel of id and name and binds a new VideoAdapter.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SydaNex.Activity.Fragments.Super;
using SydaNex.Adapters;
using Shared.Models.Video;

namespace SydaNex.Activity.Fragments
{
    [Activity(Label = "mobileAppUGKHAndroid"
	    , Icon = "@drawable/icon"
	    , Theme = "@style/MyCustomTheme"
	    , ScreenOrientation = ScreenOrientation.Landscape)]
	public class VideoListFragment : BaseFragment
    {
	    private Android.Support.V7.Widget.RecyclerView _videoList;
	    private Config _config;
	    private VideoAdapter _videoAdapter;

	    protected override string SupportTitle { get { return "Список камер"; } }
	    protected override int LayoutResId { get { return Resource.Layout.videoList; } }

	    protected override void LoadSuncElements()
	    {
		    base.LoadSuncElements();
		    _videoList = this.FragmentView.FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.complexVideoList);
		    var lm = new Android.Support.V7.Widget.LinearLayoutManager(Activity);
		    _videoList.SetLayoutManager(lm);
	    }

	    protected override void LoadAsyncElements()
	    {
		    base.LoadAsyncElements();
		    var videoUrlGenerate = new Shared.WebService.VideoUrlGenerate();
		    _config = videoUrlGenerate.GetConfig();
	    }
	    
	    protected override void SetDatasAfterLoad()
	    {
		    base.SetDatasAfterLoad();
		    // When the config fetch returns null, no adapter is set and the list stays empty.
		    if(_config == null)
			    return;
		    var cameraList = _config.CameraConfig.Select(w => new CameraModel(w.Id, w.Name)).ToList();
		    _videoAdapter = new VideoAdapter(cameraList, this.Activity);
		    _videoList.SetAdapter(_videoAdapter);
	    }
    }
}
