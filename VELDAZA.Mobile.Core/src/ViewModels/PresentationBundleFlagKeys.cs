/*
 * String keys for presentation bundle flags. The first three are wrapped in double underscores and
 * the rest are not, so a reader must match each value exactly.
 */
namespace VELDAZA.Mobile.Core.ViewModels
{
  public static class PresentationBundleFlagKeys
  {
    public const string ClearStack = "__CLEAR_STACK__";
    public const string DetailViewModel = "__DETAIL_VIEW_MODEL__";
    public const string Fade = "__FADE__";
    public const string SwitchTab = "SWITCH_TAB";
    public const string StraightToPage = "STRAIGHT_TO_PAGE";
    public const string PushViewBehindModal = "PUSH_VIEW_BEHIND_MODAL";
    public const string PushOnToModalNavigationController = "PUSH_ONTO_MODAL_NAV";
  }
}
