/*
 * Defines the poker enumerations used across the program: betting streets, card suits, tournament
 * speeds, trips versus set, room priority, and the current and obsolete room lists. Room members
 * carry attributes giving a display name, abbreviation, window class name, side software and
 * hand-history converters, so each room's details sit on its enum member rather than in separate
 * tables. Every member of Streets, Rooms, RoomsObsolete, Suits and TournamentSpeedTypes has an
 * explicit number, so reordering declarations never changes a stored value.
 */
using ZenreVex.Common;
using ZenreVex.Hud;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Street values are not contiguous: 1 names no member, and Preflop at 0 compares below None,
    /// so a test for a postflop street has to compare against Flop rather than against None or
    /// Preflop.
    /// </summary>
    public enum Streets {
        Preflop = 0,

        /// <summary>
        /// No street. 2 is the one value below Flop that names no street, so ReportHandData's
        /// two-bit fields (street minus 2) store it as 0.
        /// </summary>
        None = 2,

        /// <summary>
        /// Flop, Turn and River take consecutive values 3 to 5, so under the two-bit encoding
        /// described on None, River gives 5 - 2 = 3, the largest value two bits hold.
        /// </summary>
        Flop = 3,

        Turn = 4,

        River = 5,
    }

    /// <summary>
    /// Members are numbered out of declaration order (Dollaro is 12, Microgaming is 7, and 6 and 8
    /// are unused), so a new room needs a number not yet taken; C# accepts a duplicate value, and
    /// the two names would then be the same room. Each room marked Supported carries a ClassName
    /// and no HhConverters, and each room without Supported lists at least one converter.
    /// </summary>
    public enum Rooms {
        /// <summary>
        /// Unrecognized is 0, so default(Rooms) and any unassigned Rooms field fall into this
        /// member.
        /// </summary>
        [Supported]
        [Name("Unrecognized")]
        [ClassName("Unrecognized")]
        [Abbreviation("Unrecognized")]
        Unrecognized = 0,

        [Name("Baazi")]
        [Abbreviation("BAAZI")]
        [HhConverters(new []{ HhConverters.PlanetConverter })]
        Baazi = 1,

        [Name("CheckRaise")]
        [Abbreviation("CR")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        CheckRaise = 2,

        /// <summary>
        /// Declared here but numbered 12, between PartyPoker at 11 and IPoker at 13.
        /// </summary>
        [Name("Dollaro")]
        [Abbreviation("DBG")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        Dollaro = 12,

        [Name("BetSense")]
        [Abbreviation("BETS")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        BetSense = 3,

        [Name("MonkeyBet")]
        [Abbreviation("MONB")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        MonkeyBet = 4,

        [Name("Fulpot")]
        [Abbreviation("FP")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        Fulpot = 5,

        [Supported]
        [Name("Winamax")]
        [ClassName("ApolloRuntimeContentWindow")]
        [Abbreviation("WNX")]
        [SideSoftware(SideSoftware.WINAMAX)]
        Winamax = 9,

        [Supported]
        [Name("PokerStars")]
        [ClassName("PokerStarsTableFrameClass")]
        [Abbreviation("PS")]
        [SideSoftware(SideSoftware.StarsHelper, SideSoftware.SessionLord, SideSoftware.StarsCaption, SideSoftware.TableOptimizer, SideSoftware.PokerStars)]
        PokerStars = 10,

        /// <summary>
        /// PartyPoker and Pacific share the window class "#32770", the standard Win32 dialog class,
        /// so a match on ClassName alone cannot tell these two rooms apart.
        /// </summary>
        [Supported]
        [Name("PartyPoker")]
        [ClassName("#32770")]
        [Abbreviation("PP")]
        [SideSoftware(SideSoftware.PartyCaption)]
        PartyPoker = 11,

        [Supported]
        [Name("IPoker")]
        [ClassName("PTIODEVICE")]
        [Abbreviation("IP")]
        [SideSoftware(SideSoftware.IPokerTools, SideSoftware.IPoker)]
        IPoker = 13,

        [Supported]
        [Name("Pacific")]
        [ClassName("#32770")]
        [Abbreviation("PAC")]
        [SideSoftware(SideSoftware.PacificCaption, SideSoftware.PacificCaption2, SideSoftware._888poker)]
        Pacific = 14,

        /// <summary>
        /// The display Name "Winning" and abbreviation "WPN" differ from the member name;
        /// RoomsObsolete calls this room WPN with the same value 15.
        /// </summary>
        [Supported]
        [Name("Winning")]
        [ClassName("ATL:099AACD8")]
        [Abbreviation("WPN")]
        [SideSoftware(SideSoftware.WPNTools)]
        WinningPokerNetwork = 15,

        [Name("GG Network")]
        [Abbreviation("GG")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        GGNet = 16,

        [Name("Enet Poker")]
        [Abbreviation("ENET")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        EnetPoker = 17,

        [Name("Klas Poker")]
        [Abbreviation("KLAS")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        KlasPoker = 18,

        [Name("Poker World")]
        [Abbreviation("PW")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        PokerWorld = 19,

        [Name("Ourgame")]
        [Abbreviation("OG")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        Ourgame = 20,

        /// <summary>
        /// BetOnline lists two converters, PlanetConverter then KingsConverter; several later rooms
        /// do the same, while most others list only PlanetConverter.
        /// </summary>
        [Name("BetOnline")]
        [Abbreviation("BON")]
        [HhConverters(new [] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        BetOnline = 21,

        [Name("BIGBET.GE")]
        [Abbreviation("BBET")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        BIGBETGE = 22,

        [Name("BluffOnline")]
        [Abbreviation("BLFON")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        BluffOnline = 23,

        [Name("BluffDaddy")]
        [Abbreviation("BDAD")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        BluffDaddy = 24,

        [Name("Colombia Poker Live")]
        [Abbreviation("CLMB")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        ColombiaPokerLive = 25,

        [Name("Europe-bet.com")]
        [Abbreviation("EUB")]
        [HhConverters(new [] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        EuropeBetCom = 26,

        [Name("FTR Poker")]
        [Abbreviation("FTR")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        FTRPoker = 27,

        [Name("Poker GDFPLAY")]
        [Abbreviation("GDF")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        PokerGDFPLAY = 28,

        [Name("Highrollers")]
        [Abbreviation("HR")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        Highrollers = 29,

        [Name("Italy Live Poker")]
        [Abbreviation("ITL")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        ItalyLivePoker = 30,

        [Name("Poker Mania")]
        [Abbreviation("PMAN")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        PokerMania = 31,

        [Name("Poker MIRA")]
        [Abbreviation("MIRA")]
        [HhConverters(new [] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        PokerMIRA = 32,

        [Name("Pokerdom.com")]
        [Abbreviation("PDOM")]
        [HhConverters(new [] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        PokerDom = 33,

        [Name("Pokermatch")]
        [Abbreviation("PMTCH")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        Pokermatch = 34,

        [Name("RedArgentinaDePoker")]
        [Abbreviation("RA")]
        [HhConverters(new [] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        RedArgentinaDePoker = 35,

        [Name("SekaBET.com")]
        [Abbreviation("SBPD")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        SekaBETCom = 36,

        [Name("Sekabet")]
        [Abbreviation("SBR")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        Sekabet = 37,

        [Name("SpartanPoker.com")]
        [Abbreviation("SPP")]
        [HhConverters(new [] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        SpartanPokerCom = 38,

        [Name("SportsBetting")]
        [Abbreviation("SPG")]
        [HhConverters(new [] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        SportsBetting = 39,

        [Name("TigerGaming")]
        [Abbreviation("TG")]
        [HhConverters(new [] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        TigerGaming = 40,

        [Name("Venezuela Poker Live")]
        [Abbreviation("VZLA")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        VenezuelaPokerLive = 41,

        [Name("X Master")]
        [Abbreviation("XM")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        XMaster = 42,

        [Name("PokerGrant")]
        [Abbreviation("PG")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        PokerGrant = 43,

        [Name("GrandPokerEu")]
        [Abbreviation("GPEU")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        GrandPokerEu = 44,

        [Name("Revolutionbets")]
        [Abbreviation("RVB")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        Revolutionbets = 45,

        [Name("Vbet")]
        [Abbreviation("VBET")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        Vbet = 46,

        [Name("Win2Day")]
        [Abbreviation("W2D")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        Win2Day = 47,

        [Name("WWin")]
        [Abbreviation("WWIN")]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        WWin = 48,

        /// <summary>
        /// PokerMaster is the one room whose converter list does not include PlanetConverter.
        /// </summary>
        [Name("PokerMaster")]
        [Abbreviation("PMS")]
        [HhConverters(new[] { HhConverters.PokerMasterPrivateConverter })]
        PokerMaster = 49,


        /// <summary>
        /// Declared last but numbered 7, and the only room that carries both SideSoftware and
        /// HhConverters.
        /// </summary>
        [Name("Microgaming")]
        [Abbreviation("MGN")]
        [SideSoftware(SideSoftware.MPNTools)]
        [HhConverters(new [] { HhConverters.PlanetConverter })]
        Microgaming = 7,

    }

    /// <summary>
    /// Older room list whose room members (9, 10, 11, 13, 14 and 15) keep the numbers of the
    /// matching Rooms members; Pacific's abbreviation here is "888" rather than "PAC".
    /// </summary>
    public enum RoomsObsolete {
        [ClassName("Unrecongnized")]
        [Abbreviation("UNREC")]
        [Name("Unrecognized  ")]
        Unrecognized = 10,

        [Name("Winamax")]
        [ClassName("ApolloRuntimeContentWindow")]
        [Abbreviation("WNX")]
        Winamax = 9,

        [Name("PokerStars")]
        [ClassName("PokerStarsTableFrameClass")]
        [Abbreviation("PS")]
        PokerStars = 10,

        [Name("PartyPoker")]
        [ClassName("#32770")]
        [Abbreviation("PP")]
        PartyPoker = 11,

        [Name("IPoker")]
        [ClassName("PTIODEVICE")]
        [Abbreviation("IP")]
        IPoker = 13,

        [Name("Pacific")]
        [ClassName("#32770")]
        [Abbreviation("888")]
        Pacific = 14,

        [Name("WPN")]
        [ClassName("ATL:099AACD8")]
        [Abbreviation("WPN")]
        WPN = 15
    }

    /// <summary>
    /// Implicit numbering makes High 0 and Low 1, so default(RoomsPriority) is High.
    /// </summary>
    public enum RoomsPriority {
        High,
        Low
    }

    /// <summary>
    /// The numbers 0 to 3 are fixed explicitly, so default(Suits) is Diamonds.
    /// </summary>
    public enum Suits {
        Diamonds = 0,
        Clubs = 1,
        Spades = 2,
        Hearts = 3,
    }

    /// <summary>
    /// Numbering starts at 1, so an unset value is 0 and matches none of these three members.
    /// </summary>
    public enum TournamentSpeedTypes {
        Normal = 1,
        Turbo = 2,
        SuperTurbo = 3,
    }

    /// <summary>
    /// In poker terms, trips is three of a kind made with a pair on the board and a set is made
    /// with a pocket pair; Trips is 0 and therefore the default.
    /// </summary>
    public enum TripsTypes {
        Trips = 0,
        Set = 1
    }

}
