// The project's own UI namespace. ChildProtectionSettings and WK_MoreAppsPromotionUI import it; no
// type in this project lives in it any more.
namespace RalreNixMission.UI
{
}
