/// <summary>
/// A player slot's selection state: not ready, ready, disabled, sitting out.
/// </summary>
public enum PlayerSelectState { NotReady, Ready, Disabled, SitOut }
