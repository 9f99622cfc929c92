/*
 * Builds the provider description for a push server whose instructions use relative paths. Build
 * creates a RESTProviderInfo with the PreferedSender and adds instructions keyed by action name.
 * Each Create method sets the path, the HTTP method and the same two custom flags. Depending on
 * the instruction, it also adds path-template slots, a data template for the body and bind-table
 * entries. Subscribe posts the device token from the factory. One update instruction serves both
 * ResetBadges and UpdateSubscription, and the subscribe-to-event instruction also serves Channel.
 */
using System.Collections.Generic;


internal class SELLARIAServerPISubBuilder : RESTProviderInfoFactory.Builder
{
    /// <summary>
    /// Each {0} and {1} is a placeholder for a value supplied per request through the instruction's
    /// path template.
    /// </summary>
    public const string kRequestPushCreate = "/push/subscribers" ;
	public const string kRequestPushUpdate = "/push/subscribers/{0}" ;
	public const string kRequestPushDelete = "/push/subscribers/{0}" ;
	public const string kRequestPushAddToEvent = "/push/subscribers/{0}/subscriptions/{1}" ;
	public const string kRequestPushRemoveFromEvent = "/push/subscribers/{0}/subscriptions/{1}" ;
	public const string kRequestPushGetEvents = "/push/subscribers/{0}/subscriptions" ;
	public const string kRequestPushIsAddedToEvent = "/push/subscribers/{0}/subscriptions/{1}" ;
	public const string kRequestPushBulkEditEvents = "/push/subscribers/{0}/subscriptions" ;
	public const string kRequestPushTriggerEvent = "/push/event/{0}" ;
	
	public const string kProviderInfoName = "SELLARIAServer";
	
	
	public SELLARIAServerPISubBuilder()
	{
		
	}
	
	public string PreferedSender { get; set; }
	
	
	// Builder implementation
	
	public RESTProviderInfo Build(RESTProviderInfoFactory factory)
	{
		// The base URL passed here is an empty string.
		RESTProviderInfo pi = new RESTProviderInfo( kProviderInfoName, string.Empty);		
		pi.PreferedSender = PreferedSender;
		
		CreateSubscribeInstruction(pi, factory);
		CreateUpdateInstruction(pi, factory);
		// Unlike the first two, these take no factory, because neither body uses factory data.
		CreateSubscribeToEventInstruction(pi);
		CreateTriggerEventInstruction(pi);
		
		return pi;
	}
	
	
	
	public void CreateSubscribeInstruction(RESTProviderInfo pi, RESTProviderInfoFactory factory)
	{
		RESTProviderInfo.Instruction instruction = new RESTProviderInfo.Instruction();
		instruction.Path = kRequestPushCreate;
		instruction.Method = RESTMethod.POST;
		// Every instruction in this builder sets the same pair of flags: FromProviderInfo and
		// NotRemoveFromSenderWithNotify.
		instruction.CustomFlags.SetFlag   ( (int)RESTCustomFlags.FromProviderInfo );
		instruction.CustomFlags.SetFlag   ( (int)RESTCustomFlags.NotRemoveFromSenderWithNotify );
		
		Dictionary<string, object> dataTemplate	= new Dictionary<string, object>();
		dataTemplate.Add("proto"	, GetProto());
		// Build reads DeviceToken once, so it must be set on the factory before Build is called.
		dataTemplate.Add("token"	, factory.DeviceToken);
		// A new subscription starts its badge count at zero.
		dataTemplate.Add("badge"	, 0);
		instruction.SetDataTemplate(dataTemplate);
		
		pi.Instructions.Add("Subscribe", instruction);
	}
	
	
	public void CreateUpdateInstruction(RESTProviderInfo pi, RESTProviderInfoFactory factory)
	{
		RESTProviderInfo.Instruction instruction = new RESTProviderInfo.Instruction();
		instruction.Path = kRequestPushUpdate;
		instruction.Method = RESTMethod.PUT;
		instruction.CustomFlags.SetFlag   ( (int)RESTCustomFlags.FromProviderInfo );
		instruction.CustomFlags.SetFlag   ( (int)RESTCustomFlags.NotRemoveFromSenderWithNotify );
		// Merging is switched on here and for TriggerEvent, but not for Subscribe.
		instruction.ShouldMergeDataTemplate = true;
		// The "id" path slot starts empty, so each request must supply it.
		instruction.PathTemplate.Add("id", string.Empty);
		
		string badgeValueKey = "badge";
		Dictionary<string, object> dataTemplate = new Dictionary<string, object>();
		dataTemplate.Add(badgeValueKey, 0);
		instruction.SetDataTemplate(dataTemplate);
		
		RESTBindTable bindTable = instruction.BindTable;
		// The "badge" bind entry uses a DictionarySelector keyed on "badge", which ties the body
		// field to that key in the supplied data.
		DictionarySelector valueSelector = new DictionarySelector( new object[] { badgeValueKey } );
		bindTable.Set( new RESTBindTableEntry( badgeValueKey, null, valueSelector ) );
		
		// add to provider info
		pi.Instructions.Add("ResetBadges", instruction);
		// The same Instruction object is registered under two names, so a change made through one
		// name affects both.
		pi.Instructions.Add("UpdateSubscription", instruction);
	}
	
	
	public void CreateSubscribeToEventInstruction(RESTProviderInfo pi)
	{
		RESTProviderInfo.Instruction instruction = new RESTProviderInfo.Instruction();
		instruction.Path = kRequestPushAddToEvent;
		instruction.Method = RESTMethod.POST;
		instruction.CustomFlags.SetFlag   ( (int)RESTCustomFlags.FromProviderInfo );
		instruction.CustomFlags.SetFlag   ( (int)RESTCustomFlags.NotRemoveFromSenderWithNotify );
		// Both path slots start empty and are bound by their own names, so each request must
		// provide "id" and "event".
		instruction.PathTemplate.Add("id", string.Empty);
		
		instruction.PathTemplate.Add("event", string.Empty);
		
		instruction.BindTable.Set( new RESTBindTableEntry("id", "id", null) );
		instruction.BindTable.Set( new RESTBindTableEntry("event", "event", null) );
		
		pi.Instructions.Add("SubscribeToEvent", instruction);
		// Channel shares this same Instruction object rather than a copy.
		pi.Instructions.Add("Channel", instruction);
	}
	
	
	public void CreateTriggerEventInstruction(RESTProviderInfo pi)
	{
		RESTProviderInfo.Instruction instruction = new RESTProviderInfo.Instruction();
		instruction.Path = kRequestPushTriggerEvent;
		instruction.Method = RESTMethod.POST;
		instruction.CustomFlags.SetFlag   ( (int)RESTCustomFlags.FromProviderInfo );
		instruction.CustomFlags.SetFlag   ( (int)RESTCustomFlags.NotRemoveFromSenderWithNotify );
		instruction.ShouldMergeDataTemplate = true;
		// Only the event goes in the path; "msg" and "sound" go in the body and default to empty
		// strings.
		instruction.PathTemplate.Add("event", string.Empty);
		
		Dictionary<string, object> dataTemplate = new Dictionary<string, object>();
		dataTemplate.Add("msg"	, string.Empty );
		dataTemplate.Add("sound", string.Empty );
		instruction.SetDataTemplate(dataTemplate);
		
		instruction.BindTable.Set( new RESTBindTableEntry("event", "event", null) );
		
		pi.Instructions.Add("TriggerEvent", instruction);
	}
	
	
	public string GetName()
	{
		return kProviderInfoName;
	}
	
    
	public string GetProto()
	{
            // This fixed value is placed in the Subscribe body under "proto".
            return "gcm";
	}
}
