/*
 * This is an empty implementation of the config profile service contract and adds no members.
 */
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Stubs;

public class ConfigProfileServiceStub: IConfigProfileService
{
    
}
