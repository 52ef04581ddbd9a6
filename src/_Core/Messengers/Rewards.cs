// Named by `using` in MessengerEnabledBehavior; nothing in it is used.
namespace Rewards
{
}
