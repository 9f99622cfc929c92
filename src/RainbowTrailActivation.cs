/*
 * Shows a trail on the golfer only when one of two hat ids is worn. The trail is hidden while a
 * power-up is active and checked again when the power-up ends.
 */
using UnityEngine;

public class RainbowTrailActivation : MonoBehaviour
{
	public TrailRenderer trailComponent;
	
	// Use this for initialization
	void Start ()
	{
		// These subscriptions are undone in OnDestroy; the two lists must stay matched.
		ManagerSingleton<PowerUpManager>.Instance.EnablePowerUp += EnablePowerUp;
		ManagerSingleton<PowerUpManager>.Instance.DisablePowerUp += DisablePowerUp;
	
		LookForUnicornHat();
	}
	
	void OnDestroy()
	{
		ManagerSingleton<PowerUpManager>.Instance.EnablePowerUp -= EnablePowerUp;
		ManagerSingleton<PowerUpManager>.Instance.DisablePowerUp -= DisablePowerUp;		
	}
	
	public void EnableRainbowTrail(bool enable)
	{
		// Acts only when the trail is already on, so this can turn a trail off but never turn one
		// on.
		if (trailComponent != null && trailComponent.enabled)
		{
			trailComponent.enabled = enable;
		}
	}
	
	private void EnablePowerUp(PowerUpType powerUpType)
	{
		// Any power-up hides the trail, whatever its type.
		EnableRainbowTrail(false);
	}
	
	private void DisablePowerUp()
	{
		LookForUnicornHat();
	}
	
	public void LookForUnicornHat()
	{
		if (trailComponent != null)
		{
			bool isEquip = false;
			Customization.GolferParts playerParts = null;
			
			// A replay uses the outfit recorded with it, not the current profile, so replays show
			// the trail that was worn at the time.
			if(UnityService<TransientDataManager>.Instance.IsReplay() == false)
			{
				playerParts = UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts();
			}
			else
			{
				playerParts = UnityService<TransientDataManager>.Instance.CurrentLevelReplay.GolferCustomization.PlayerParts;
			}
		
			if(playerParts != null)
			{
				if(playerParts.HatId == 229 || playerParts.HatId == 1227)
				{
					isEquip = true;
				}
			}
			
			// If no golfer parts are found, the trail is turned off.
			trailComponent.enabled = isEquip;		
		}
	}
}
