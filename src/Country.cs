/*
 * Classifies another country as the player's only when it is this very instance, otherwise as an
 * enemy.
 */
using System;

public class Country
{
    private String name;

    public Country (String name) => this.name = name;

    public Relation getRelation(Country other)
    {
        if (other == this) return Relation.Player;
        return Relation.Ennemy;
    }
}
