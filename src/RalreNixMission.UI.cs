// The project's own UI namespace. ChildProtectionSettings and WK_MoreAppsPromotionUI import it; it holds no type.
namespace RalreNixMission.UI
{
}
