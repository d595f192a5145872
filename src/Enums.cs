/*
 * Enumerations shared by the menu, input and gameplay code. ECardSuit's declaration order is the
 * order in which CGame.LoadContent adds suits to the deck.
 */
namespace DalriZo
{
    enum ECardSuit
    {
        C,
        D,
        H,
        S
    }

    enum ECardColor
    {
        Red,
        Black
    }

    enum ECardLocation
    {
        Foundation,
        Pile
    }

    enum EGameplayState
    {
        NoGame,
        PopulatingPiles,
        Playing,
        Completing
    }

    enum EMenus
    {
        NoMenu,
        MainMenu,
        Congratulations,
        DemoAdForMovementLimit
    }

    enum EMainMenuItem
    {
        Continue,
        NewGame,
        Vibration,
        CursorAnimation,
        Exit
    }
}
