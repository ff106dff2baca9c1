<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the conflicts tree of ConflictsForm (Report: Controller, Device, Module, Submodule,
     Message) into an HTML page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>

  <xsl:template match="/Report">
    <html>
      <head>
        <title>GSDML Upgrade Conflicts - <xsl:value-of select="TargetName"/></title>
      </head>
      <body>
        <h1>GSDML Upgrade Conflicts</h1>
        <p>Target: <xsl:value-of select="TargetName"/></p>
        <p>Date: <xsl:value-of select="Timestamp"/></p>
        <ul>
          <xsl:apply-templates select="Controller|Message"/>
        </ul>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="Controller|Device|Module|Submodule">
    <li>
      <xsl:value-of select="name()"/>: <b><xsl:value-of select="ControllerName|Name"/></b>
      <ul>
        <xsl:apply-templates select="Device|Module|Submodule|Message"/>
      </ul>
    </li>
  </xsl:template>

  <!-- Destructive changes are dark red, as in the dialog. -->
  <xsl:template match="Message">
    <li>
      <xsl:if test="DestructiveChange">
        <xsl:attribute name="style">color: darkred</xsl:attribute>
      </xsl:if>
      <xsl:value-of select="MessageText"/>
    </li>
  </xsl:template>
</xsl:stylesheet>
