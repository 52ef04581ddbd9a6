// namespaces the uniforms and tournament menus import (using Evolution / PlayerData); nothing in them is used
namespace Evolution
{
}

namespace PlayerData
{
}
