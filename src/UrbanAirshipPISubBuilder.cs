/// <summary>
/// Builds the provider description for a hosted push service with a fixed base URL, adding
/// credentials only when Authentication is set. Its single "Subscribe" instruction PUTs to a
/// device-token path, takes DeviceToken from the factory and requires authorization. Build also
/// changes shared RESTService state: it whitelists the service host in the certificate validator
/// and switches the default sender to asynchronous calls. Every call to Build repeats these steps.
/// </summary>
public class UrbanAirshipPISubBuilder : RESTProviderInfoFactory.Builder
{
	public const string kProviderInfoName = "UrbanAirship";
	
	
	public RESTAuthentication Authentication { get; set; }
	
	
	  //-----------------//
	 // Builder impl    //
	//-----------------//
	
	public RESTProviderInfo Build(RESTProviderInfoFactory factory)
	{
		RESTProviderInfo provider;
		
		string url = "https://go.urbanairship.com";
		
		// Without Authentication, the provider is created with no username or password, yet the
		// instruction still sets NeedsAuthorization.
		if (Authentication == null)
		{
			provider = new RESTProviderInfo(kProviderInfoName, url);
		}
		else
		{
			provider = new RESTProviderInfo(kProviderInfoName, url, Authentication.Username, Authentication.Password);
		}
		
		provider.Instructions.Add("Subscribe", CreateRegistrationInstruction(factory) );
		
		UnityService<RESTService>.Instance.CertificateValidator.AddToWhiteList("go.urbanairship.com");
		UnityService<RESTService>.Instance.DefaultSender.UseSynchronousCalls = false;
		
		return provider;
	}
	
	
	RESTProviderInfo.Instruction CreateRegistrationInstruction(RESTProviderInfoFactory factory)
	{
		RESTProviderInfo.Instruction instruction = new RESTProviderInfo.Instruction();
		
		instruction.Path = "/api/device_tokens/{0}";
		instruction.Method = RESTMethod.PUT;
		instruction.PathTemplate.Add("deviceToken", factory.DeviceToken);
		instruction.NeedsAuthorization = true;
		instruction.CustomFlags.SetFlag( (int)RESTCustomFlags.FromProviderInfo);
		
		return instruction;
	}
	
	
	public string GetName()
	{
		return kProviderInfoName;
	}
}
