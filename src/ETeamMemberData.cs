/*
 * A plain serializable record holding one team member's id, score, nickname, image and level.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class ETeamMemberData
{
    public int playerId;
    public int score;
    public string nickname;
    public string imagenPerfil;
    public int level;
}
