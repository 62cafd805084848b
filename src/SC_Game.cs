using UnityEngine;

// Base of the Game scene's script: the engine's updates run the game's.
public abstract class SC_Game : MScene {
    void Update()
    {
        GameUpdate();
    }

    void FixedUpdate()
    {
        GameFixedUpdate();
    }

    protected abstract void GameUpdate();

    protected abstract void GameFixedUpdate();

    public override void OnBack_Click()
    {
        Application.LoadLevel("Start");
    }
}
